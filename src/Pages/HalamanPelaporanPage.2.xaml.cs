using CommunityToolkit.Maui.Core.Implementations;
using Custom.Notifiers;
using FFImageLoading.Helpers.Exif;
using FFImageLoading.Work;
using QuaneTor.Config;
using QuaneTor.Entity;
using QuaneTor.Helpers;
using QuaneTor.Resource;
using QuaneTor.Services;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace QuaneTor.Pages;

public partial class HalamanPelaporanPage : ContentPage
{
	/// <summary>
	/// Starts on the terms panel; the report form stays hidden until the terms are accepted.
	/// </summary>
	public HalamanPelaporanPage()
	{
		this.InitializeComponent();
	
		// The XAML already hides this panel; setting it here too keeps the form closed on first
		// display.
		panel_pelaporan.IsVisible = false;
	}
}
