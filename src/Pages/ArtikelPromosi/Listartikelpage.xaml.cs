/*
 * Shows a list page of health articles, promotions and education items in one of three modes,
 * chosen by comparing mainTitleString with the tag constants through
 * ValidasiInput.CompareOrdinalString. Each time the page appears, it styles the header for the
 * chosen mode, loads headline and list data from ArikelPromosiServices into the layouts and builds
 * a fresh category-filter bottom sheet. Filter state is kept in statics on Filterkategoripage: the
 * selected categories and whether Apply was tapped. When the sheet is dismissed after Apply, the
 * list is reloaded with that selection. Tapping a card fetches its detail and pushes a detail
 * page.
 */
using System.Collections.Generic;
using QuaneTor.Helpers;
using QuaneTor.Services;
using QuaneTor.Models;
using QuaneTor.Custom;
using System;
using QuaneTor.Handlers;
using The49.Maui.BottomSheet;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Core.Platform;
using System.Linq;
using System.Text.Json;
namespace QuaneTor.Pages.ArtikelPromosi;

public partial class Listartikelpage : ContentPage
{
	/// <summary>
	/// Passed to Shell.SetTabBarIsVisible on every Appearing, so it must be set before the page is
	/// shown.
	/// </summary>
	public bool _istabBarVisible {get;set;} = true;
	/// <summary>
	/// Becomes the page Title and picks the mode in every branch below, so callers set it before
	/// the page appears.
	/// </summary>
	public string mainTitleString {get;set;} = "Promosi dan Edukasi Kesehatan";
	private const int jmldatatampil = 8; // limit datatampil
	private const string edu_tag = "edukasi";
	private const string promo_tag = "promosi";
	/// <summary>
	/// Tag for the combined mode, which loads all articles; it is also copied into ClassId when
	/// that mode is chosen.
	/// </summary>
	private const string all_tag = "dan";

	private readonly Microsoft.Maui.Graphics.Color primaryColor;
	/// <summary>
	/// Shared by the list and headline loaders; Navigasidetailartikel creates its own instance
	/// instead.
	/// </summary>
	private readonly ArikelPromosiServices _services = new ArikelPromosiServices();

	public Listartikelpage()
	{
		InitializeComponent();
		// Filter choices live in statics shared across page instances, so a new page clears the
		// stored table and starts with an empty category selection.
		App.FilterKategoriSql?.ResetTableData();
		// Appearing fires on every return to the page, so content and the bottom sheet are rebuilt
		// each time, not once.
		this.Appearing += Listartikelpage_Appearing;
		Filterkategoripage.kategoriselected = new List<KategoriberitapromkesModels>();
	}

	protected override bool OnBackButtonPressed()
	{
		// Returning true consumes the hardware back press; the dispatched lambda then either
		// closes an open filter sheet or pops the page.
		Dispatcher.Dispatch(async () =>
		{
			if (_isBottomSheetOpened)
			{
				await bottomsheet.DismissAsync(true);
			}
			else
			{
				await Navigation.PopAsync();
			}
		});
		return true;
	}

	private void Listartikelpage_Appearing(object sender, EventArgs e)
	{
		// InitializeMainContent returns before its awaited loads finish, so the finally hides this
		// title indicator early. The content indicator inside that method covers the loads, and
		// load errors are handled by each loader rather than by this catch.
		Loadingdatahelpers.LoadIndicatorEvent(loading_progress, new List<object>{main_title_content}, true);
		Shell.SetTabBarIsVisible(this, _istabBarVisible);
		Title = mainTitleString;

		try
		{
			InitializeMainContent();
			InitializeBottomSheet();
		}
		catch (Exception ex)
		{
			DisplayAlert("Warning", ex.Message, "OK");

		}
		finally
		{
			Loadingdatahelpers.LoadIndicatorEvent(loading_progress, new List<object>{main_title_content}, false);
		}
	}

	/// <summary>
	/// Queues the mode setup on the main thread: style the header, await that mode's loads in
	/// order, then copy the navbar title to label_title and hide the content indicator. For
	/// example, in edukasi mode the headline carousel is loaded first and then the grid.
	/// </summary>
	private void InitializeMainContent()
	{
		MainThread.BeginInvokeOnMainThread(async () =>
		{
			Loadingdatahelpers.LoadIndicatorEvent(loading_progress, new List<object>{layout_content}, true);
			// Blue is applied first for every mode; the edukasi branch replaces it with green.
			StatusbarHelpers.StatusbarColor(this,General.Hex_biru, true);
			if (ValidasiInput.CompareOrdinalString(mainTitleString, all_tag))
			{
				ClassId = all_tag;
				thumbnail.HeightRequest = 120;
				thumbnail.IsBackButtonBordered = false;
				thumbnail.IsBackButtonBorderless = false;
				thumbnail.TitlePage = "Artikel";
				thumbnail.SubTitlePage = "Promosi, Edukasi dan Berita RSUS";
				head_navbar.JudulHalaman = "Promosi dan Edukasi RSUS";
				await Loadallartikel();
			}
			else if (ValidasiInput.CompareOrdinalString(mainTitleString, edu_tag))
			{
				StatusbarHelpers.StatusbarColor(this,General.Hex_hijau, false);
				ClassId = edu_tag;
				thumbnail.TitlePage = "Edukasi dan Berita";
				thumbnail.SubTitlePage = "Health Corner RSUS";
				head_navbar.JudulHalaman = "Edukasi Lainnya";
				head_navbar.BackgroundColor = General.Hex_hijau;
				thumbnail.GambarLatar = "hijau";
				await Loadedukasiheadline();
				await Loadedukasi();
			}
			else if (ValidasiInput.CompareOrdinalString(mainTitleString, promo_tag))
			{
				ClassId = promo_tag;
				thumbnail.TitlePage = "Promosi Lainnya";
				thumbnail.SubTitlePage = "Hanya Untuk Anda";
				// Reuses the thumbnail title, so the header and the thumbnail both read "Promosi
				// Lainnya".
				head_navbar.JudulHalaman = thumbnail.TitlePage;

				await Loadpromosiheadline();
				await Loadpromosi();
			}

			// Runs only after the awaited loads above. If no mode matched, the label takes
			// whatever JudulHalaman already held.
			label_title.Text = head_navbar.JudulHalaman;
			Loadingdatahelpers.LoadIndicatorEvent(loading_progress, new List<object>{layout_content}, false);
		});
	}

	private Entry input_pencarian {get;set;}
	/// <summary>
	/// Walks the search control's children to find the Frame with ZIndex -1, whose Grid's first
	/// child is the Entry. It stores that Entry and wires its events; removing each handler before
	/// adding it keeps one subscription even if this runs again.
	/// </summary>
	private void InitializePencarian(OutlineEntrySearch base_inputan)
    {
        foreach (var item in base_inputan.Children.ToList())
        {
            if(item is Frame frame)
            {
                var input_frame = frame as Frame;
                if(input_frame!=null && input_frame.ZIndex==-1)
                {
                    if(input_frame.Content is Grid gridContent)
                    {
                        var inputanPencarian = gridContent.FirstOrDefault() as Entry;
                        if(inputanPencarian != null)
                        {
							input_pencarian = inputanPencarian;
							input_pencarian.Unfocused -= Input_pencarian_Unfocused;
							input_pencarian.Unfocused += Input_pencarian_Unfocused;
							input_pencarian.TextChanged -= input_cari_kategori_TextChanged;
							input_pencarian.TextChanged += input_cari_kategori_TextChanged;
                        }
                    }
                }
            }
        } 
    }

	/// <summary>
	/// Reads the new search text and branches on the same mode test used by InitializeMainContent.
	/// </summary>
	private void input_cari_kategori_TextChanged(object sender, TextChangedEventArgs e)
    {
        string query = e.NewTextValue;
        Task.Delay(1000);

        try
        {
			if (ValidasiInput.CompareOrdinalString(mainTitleString, all_tag))
			{
			}
			else if (ValidasiInput.CompareOrdinalString(mainTitleString, promo_tag))
			{
			}
			else if (ValidasiInput.CompareOrdinalString(mainTitleString, edu_tag))
			{
			}
        }
        catch (Exception)
        {
            
        }
    }
	
	/// <summary>
	/// Hides the soft keyboard as soon as the search entry loses focus.
	/// </summary>
	private async void Input_pencarian_Unfocused(object sender, FocusEventArgs e)
	{
		await input_pencarian.HideKeyboardAsync();
	}

	/// <summary>
	/// Fetches up to 10 headline items and appends a carousel. This adds to layout_headline rather
	/// than replacing its children the way AddContentToLayout does, so repeated calls stack
	/// carousels.
	/// </summary>
	private async Task Loadallartikelheadline()
	{
		try
		{
			List<ArtikelKesehatan> itemdata = await _services.DaftarArtikelHeadline(jmldata: 10, kategori: "t");
			layout_headline.Children.Add(new CarouselHeadlineWithIndicator(){ItemDataSource = itemdata});
		}
		catch (Exception ex)
		{
			await DisplayAlert("Error", ex.Message, "OK");
		}
	}

	/// <summary>
	/// With isFiltered, sends the names of every selected category, whatever their target.
	/// Otherwise it makes the default request for 10 items with kategori "t". On error an alert is
	/// shown and layout_content keeps its previous child.
	/// </summary>
	private async Task Loadallartikel(bool isFiltered = false)
	{
		List<ArtikelKesehatan> itemdata = new List<ArtikelKesehatan>();
		try
		{
			if(isFiltered==true)
			{
				List<string> kategoriList = Filterkategoripage.kategoriselected
            				.Select(x => x.nama)
            				.ToList();
				
				itemdata = await _services.DaftarArtikel(kategoriList);
			}
			else
			{
				itemdata = await _services.DaftarArtikel(jmldata: 10, kategori: "t");
			}
			AddContentToLayout(layout_content, new ArtikelCollectionList() { ItemDataSource = itemdata });
		}
		catch (Exception ex)
		{
			await DisplayAlert("Error", ex.Message, "OK");
		}
	}

	private async Task Loadpromosiheadline()
	{
		try
		{
			var itemdata = await _services.DaftarPromkesHeadline(jmldata: 10, kategori: "t");
			// Keeps the two items with the latest akhir_aktif. For example, of 10 fetched items
			// sorted newest-ending first, only the first 2 feed the carousel; fewer than 2 items
			// are all kept.
			var headlineditem = itemdata.OrderByDescending(x => x.akhir_aktif).Take(2).ToList() as List<ArtikelKesehatan>;
			AddContentToLayout(layout_headline, new CarouselListWithIndicator(){ItemDataSource = headlineditem});
			
		}
		catch (Exception ex)
		{
			await DisplayAlert("Error", ex.Message, "OK");
		}
	}

	/// <summary>
	/// Filtered mode keeps only selected categories whose target matches promo_tag, so education
	/// categories chosen in the same sheet are ignored here.
	/// </summary>
	private async Task Loadpromosi(bool isFiltered = false)
	{
		List<ArtikelKesehatan> itemdata = new List<ArtikelKesehatan>();
		try
		{
			if(isFiltered==true)
			{
				List<KategoriberitapromkesModels> promoCategory = Filterkategoripage.kategoriselected
				.Where(x => ValidasiInput.CompareOrdinalString(x.target, promo_tag))
				.ToList();
            
				if (promoCategory != null)
				{
					List<string> kategoriList = promoCategory
						.Select(x => x.nama)
						.ToList();

					itemdata = await _services.DaftarPromkes(kategoriList);
				}
				
			}else{
				itemdata = await _services.DaftarPromkes(jmldata: 10, kategori: "t");
			}

			AddContentToLayout(layout_content, new ArtikelCollectionList() { ItemDataSource = itemdata });
		}
		catch (Exception ex)
		{
			await DisplayAlert("Error", ex.Message, "OK");
		}
	}

	private async Task Loadedukasiheadline()
	{
		try
		{
			List<ArtikelKesehatan> itemdata = await _services.DaftarEdukasiHeadline(jmldata: 10, kategori: "t");
			AddContentToLayout(layout_headline, new CarouselHeadlineWithIndicator(){ItemDataSource = itemdata});
		}
		catch (Exception ex)
		{
			await DisplayAlert("Error", ex.Message, "OK");
		}
	}

	private async Task Loadedukasi(bool isFiltered = false)
	{
		List<ArtikelKesehatan> itemdata = new List<ArtikelKesehatan>();
		try
		{
			if(isFiltered==true)
			{
				// Like the promotion filter, only categories targeted at edu_tag are sent.
				List<KategoriberitapromkesModels> eduCategory = Filterkategoripage.kategoriselected
				.Where(x => ValidasiInput.CompareOrdinalString(x.target, edu_tag))
				.ToList();
            
				if (eduCategory != null)
				{
					List<string> kategoriList = eduCategory
						.Select(x => x.nama)
						.ToList();

					itemdata = await _services.Daftaredukasi(kategoriList);
				}
				
			}else{
				itemdata = await _services.Daftaredukasi(jmldata: 10, kategori: "t");
			}

			// Education items are shown in a grid, while the other modes use a list.
			AddContentToLayout(layout_content, new ArtikelCollectionGrid() { ItemDataSource = itemdata });
		}
		catch (Exception ex)
		{
			await DisplayAlert("Error", ex.Message, "OK");
		}
	}


	/// <summary>
	/// Clears first so the layout holds a single child. The datasource must be an IView, or the
	/// cast throws, and the caller's catch then shows it as an alert.
	/// </summary>
	private void AddContentToLayout(VerticalStackLayout layout, object datasource)
	{
		layout.Children.Clear();
		layout.Children.Add((IView)datasource);
	}

	/// <summary>
	/// The tapped Frame's ClassId and its Content's ClassId are both required; if either is empty,
	/// nothing happens. When the detail is found, the pushed page also gets the article serialized
	/// as JSON in its ClassId. Otherwise the page is pushed with the null result and no JSON.
	/// </summary>
	private async void Navigasidetailartikel(object sender, TappedEventArgs eventArgs)
	{
		string tag = "";
		string datesent = "";
		var frame = sender as Frame;
		if(frame != null)
		{
			tag = frame.ClassId;
			// The card's child holds the article's category, which Detailartikel needs with the id.
			datesent = frame.Content?.ClassId ?? "";
			if(!string.IsNullOrEmpty(tag) && !string.IsNullOrEmpty(datesent))
			{
				var services = new ArikelPromosiServices();
				ArtikelKesehatan detdata = await services.Detailartikel(tag, datesent);
				if(detdata != null)
				{
					NavigationPageHandler.PushNavigationPage(new Detailartikelpage(detdata) { ClassId = JsonSerializer.Serialize(detdata)},null);
					return;
				}

				NavigationPageHandler.PushNavigationPage(new Detailartikelpage(detdata), null);
			}
		}

	}

	private void layout_konten_Scrolled(object sender, ScrolledEventArgs e)
	{
		double offset = e.ScrollY;

		// The floating navbar appears from 150 scrolled units on: ScrollY 149 hides it and 150
		// shows it.
		head_navbar.IsVisible = offset >= 150;
	}

	#region Pengaturan filter kategori disini
	BottomSheet bottomsheet {get;set;}
	bool _isBottomSheetOpened {get;set;}

	private void InitializeBottomSheet()
	{
		// A new sheet is built on every Appearing and given this page, so Dismissed is wired to
		// the new instance.
		bottomsheet = new Filterkategoripage(this);
		bottomsheet.Dismissed -= Bottomsheet_Dismissed;
        bottomsheet.Dismissed += Bottomsheet_Dismissed;
	}

	/// <summary>
	/// Reloads only when Apply was tapped, a flag that Openfilter clears before each show. An empty
	/// selection falls back to the unfiltered load. The indicator is moved to the bottom with a 200
	/// margin while loading, and the finally restores it.
	/// </summary>
	private async void Bottomsheet_Dismissed(object sender, DismissOrigin e)
	{
		_isBottomSheetOpened = false;
		if(Filterkategoripage.isApplyTapped==true)
		{
			loading_progress.VerticalOptions = LayoutOptions.End;
			loading_progress.Margin = new Thickness(0,0,0,200);
			Loadingdatahelpers.LoadIndicatorEvent(loading_progress, new List<object>{layout_content}, true);
			try
			{
				if(ValidasiInput.CompareOrdinalString(mainTitleString,all_tag))
				{
					if(Filterkategoripage.kategoriselected.Count!=0)
					{
						await Loadallartikel(true);
					}
					else
					{
						await Loadallartikel();
					}
				}
				else if(ValidasiInput.CompareOrdinalString(mainTitleString,edu_tag))
				{
					if(Filterkategoripage.kategoriselected.Count!=0)
					{
						await Loadedukasi(true);
					}
					else
					{
						await Loadedukasi();
					}
				}
				else if(ValidasiInput.CompareOrdinalString(mainTitleString, promo_tag))
				{
					if(Filterkategoripage.kategoriselected.Count!=0)
					{
						await Loadpromosi(true);
					}
					else 
					{
						await Loadpromosi();
					}
				}
				Loadingdatahelpers.LoadIndicatorEvent(loading_progress, new List<object>{layout_content}, false);
			}
			catch (Exception)
			{
			}
			finally
			{
				loading_progress.VerticalOptions = LayoutOptions.Center;
				loading_progress.Margin = new Thickness(0);
			}
		}
	}

	/// <summary>
	/// Clearing isApplyTapped means a sheet closed without Apply causes no reload. The opened flag
	/// lets the back button close the sheet instead of leaving the page.
	/// </summary>
	private async void Openfilter(object sender, TappedEventArgs eventArgs)
	{
		if(bottomsheet != null)
		{
			Filterkategoripage.isApplyTapped = false;
			_isBottomSheetOpened = true;
			await bottomsheet.ShowAsync(true);
		}
	}
	#endregion
}
