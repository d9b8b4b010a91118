/*
 * Content page built from its XAML markup; only the tap handler acts, opening a new
 * PendaftaranPasienBaru page modally.
 */
using QuaneTor.Custom.Control;
using QuaneTor.Custom;
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using SQLite;
using QuaneTor;
namespace QuaneTor.Pages.Pasien;

public partial class InitPasienPage : ContentPage
{

    public InitPasienPage()
    {
        InitializeComponent();
    }

    private async void InitializePasien(object sender, EventArgs e)
    {
        
    }

    private async void FingerAuthOnClick(object sender, EventArgs e)
    {
    }

    private async void PendaftaranPasienBaruNavigation(object sender, TappedEventArgs e)
    {
        // Each tap creates a fresh page instance, shown modally over this one.
        await Navigation.PushModalAsync(new PendaftaranPasienBaru());
    }

}
