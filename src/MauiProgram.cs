using QuaneTor.Services;

namespace QuaneTor;

public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();
		builder.UseMauiApp<App>();

		// Daftar server disimpan di SQLite pada folder data aplikasi.
		builder.Services.AddSingleton(new ServerSqlite(Path.Combine(FileSystem.AppDataDirectory, "server.db3")));

		return builder.Build();
	}
}
