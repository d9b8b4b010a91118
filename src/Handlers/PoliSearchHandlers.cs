/*
 * Shell search handler that filters Polis as the query text changes. Matches come from
 * ValidasiInput.CompareOrdinalString applied to each item's nama. Suggestions are cleared for a
 * blank query or when Polis is null.
 */
using System.Collections;
using QuaneTor.Helpers;
using QuaneTor.Models;
using Microsoft.Extensions.DependencyInjection;

namespace QuaneTor.Handlers;

public class PoliSearchHandlers : SearchHandler
{
    public IList<PolidokterCareModels> Polis { get; set; }
    public Type SelectedItemNavigationTarget { get; set; }

    protected override void OnQueryChanged(string oldValue, string newValue)
    {
        base.OnQueryChanged(oldValue, newValue);

        if (Polis == null)
        {
            ItemsSource = null;
            return;
        }

        if (string.IsNullOrWhiteSpace(newValue))
        {
            ItemsSource = null;
        }
        else
        {
            // Where never returns null, so the check below always passes and a query with no
            // matches shows an empty list.
            var polis = Polis.Where(x => ValidasiInput.CompareOrdinalString(x.nama, newValue));
            if (polis != null)
                ItemsSource = polis.ToList();
        }
    }

    protected override async void OnItemSelected(object item)
    {
        base.OnItemSelected(item);

        // Let the animation complete
        await Task.Delay(1000);

        var shell = Application.Current?.MainPage as Shell;
        // The current Shell state is read but not used; with no Shell as MainPage, shell is null
        // and this line throws.
        _ = shell.CurrentState;
    }

    string? GetNavigationTarget()
    {
        return "";
    }
}
