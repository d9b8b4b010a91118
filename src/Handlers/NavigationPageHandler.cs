/*
 * Static navigation helpers for the current Shell. Pushing a page or popping to the root happens
 * only while NetworkHelpers.NetworkCondition is true, and a thrown exception falls back to pushing
 * an UnderMaintenancePage. A push that passed the network check also writes a usage log entry with
 * the target page's ClassId, a tag derived from it, and the serialized detail object.
 */
using System.Text.Json;
using QuaneTor.Models;
using QuaneTor.Pages;
using QuaneTor.Services;
using Microsoft.Maui.ApplicationModel;

namespace QuaneTor.Handlers;

/// <summary>
/// Servis dari Navigator Page
/// </summary>
public static class NavigationPageHandler
{
    /// <summary>
    /// Dipanggil saat navigasi di push halaman baru
    /// </summary>
    public static void PushNavigationPage(ContentPage TargetPage, object? detail_menu = null)
    {
        // This is set before PushAsync runs, so the log entry in finally is written whenever the
        // network check passed, even if the push itself throws.
        var hasil = false;
        try
        {
            if (NetworkHelpers.NetworkCondition)
            {
                hasil = true;
                // The push is not awaited, so only exceptions thrown before PushAsync returns its
                // task reach the catch.
                Shell.Current?.Navigation?.PushAsync(TargetPage);
            }
        }
        catch (Exception)
        {
            Shell.Current?.Navigation?.PushAsync(new UnderMaintenancePage());
        }
        finally
        {
            if(hasil)
            {
                var detail = "";
                if (detail_menu != null)
                {
                    detail = JsonSerializer.Serialize(detail_menu);
                }
                
                MainThread.BeginInvokeOnMainThread(()=>{
                    LogAppServices.SaveLogApp(new MobileHistoryModels
                    {
                        user_akses = "mobile app",
                        menu_akses = TargetPage.ClassId,
                        menu_tag = ConvertBase64.ClassIdToTag(TargetPage.ClassId),
                        menu_detail = detail,
                        device_info = ""
                    });
                });
            }
        }
    }

    public static void BackToMainPage()
    {
        try
        {
            if (NetworkHelpers.NetworkCondition)
            {
                Shell.Current?.Navigation?.PopToRootAsync();
            }
        }
        catch (Exception)
        {
            Shell.Current?.Navigation?.PushAsync(new UnderMaintenancePage());
        }
    }
}
