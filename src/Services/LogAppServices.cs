/*
 * Sends an app-usage record, in the MobileHistoryModels shape declared here, to the log/createlog
 * endpoint in the background.
 */
namespace QuaneTor.Services
{
    public static class LogAppServices
    {
        public static void SaveLogApp(MobileHistoryModels context)
        {
            // This is fire-and-forget: the call returns at once, the response is ignored and every
            // exception is swallowed, so logging never blocks the caller or makes it fail.
            _ = Task.Run(async () =>
            {
                var httpclient = new ApiClient();
                try
                {
                    var response = await httpclient.PostDataAsync("log/createlog", context);
                }
                catch (Exception)
                {

                }
            });

        }
    }

    public class MobileHistoryModels
    {
        public string user_akses { get; set; } = string.Empty;
        public string menu_akses { get; set; } = string.Empty;
        public string menu_tag { get; set; } = string.Empty;
        public string menu_detail { get; set; } = string.Empty;
        public string device_info { get; set; } = string.Empty;

    }
}
