/*
 * Holds the bindable state of a navigation bar: visibility flags, titles, icon sources, button
 * texts and toolbar commands. Each setter raises a change notification under the property's own
 * name so bound views refresh. Toolbar actions are stored as delegates that build a Command, and
 * the read-only *ToolbarCommand properties invoke them on each read. BackCommand runs the back
 * flow: it first lets a product detail page finish a pending proxy through CheckConfirmProxy. It
 * then either pops the detail navigation stack or rebuilds the page named by the current view
 * model's PreviousPage from its PreviousPageInitialData, keeping App.PageStack in step on Android.
 */
using PELROBEX.ViewModels;
using PELROBEX.Views;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PELROBEX.DTO.DTOs;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;

namespace PELROBEX.DTOs
{
    public class NavBarDTO : BindableObject
	{
		private bool isShowIcon;
		private bool isShowBack;
		private bool isShowBurger;
		private string navbarTitle;
		private string navbarSubTitle;
		private bool isShowFirstToolbar;
		private bool isShowSecondToolbar;
		private bool isShowThirdToolbar;
		private bool isShowSelectToolbar;
		/// <summary>
		/// Factory for a toolbar action; the *ToolbarCommand getters call it lazily, so the Command
		/// exists only when a binding reads it.
		/// </summary>
		public delegate Command ToolbarItemCommand();

		public delegate Command SecondToolbarCommandFunction();

		/// <summary>
		/// Public backing fields of FirstCommand, SecondCommand and ThirdCommand; assigning a field
		/// directly raises no change notification, unlike the property setter.
		/// </summary>
		public ToolbarItemCommand firstCommand;
		public ToolbarItemCommand secondCommand;
		public ToolbarItemCommand thirdCommand;
		/// <summary>
		/// SelectCommand, DeleteCommand, PrintCommand and CancelCommand have no wrapper property,
		/// so assigning them never raises a notification.
		/// </summary>
		public ToolbarItemCommand SelectCommand;
		private string txtSelectAll;
		private bool isShowCancel;
		private bool isShowDelete;
		private string txtDelete;
		private bool isShowPrint;
		 private string txtCancel;
		public ToolbarItemCommand DeleteCommand;
		private string txtPrint;
		private string title;

		public ToolbarItemCommand PrintCommand;
		public ToolbarItemCommand CancelCommand;
		/// <summary>
		/// These three flags start true, while every other visibility flag starts false.
		/// </summary>
		private bool isShowShortcut = true;
		private bool isShowNavbarTitle = true;
		private bool isShowNavbarSubTitle = true;
		private bool isShowTitle;

        #region "=== PROPERTIES ==="

		/// <summary>
		/// Re-entrancy guard for BackCommand: set before the main-thread back work starts and
		/// cleared at its end, so a second tap during that time skips navigation. It still runs
		/// CheckConfirmProxy, because that call comes before the guard.
		/// </summary>
		private bool OnNavigateBack { get; set; }

        public bool IsShowIcon
        {
            get { return isShowIcon; }
            set
            {
                isShowIcon = value;
                OnPropertyChanged("IsShowIcon");
            }
        }

        public bool IsShowBack
        {
            get { return isShowBack; }
            set
            {
                isShowBack = value;
                OnPropertyChanged("IsShowBack");
            }
        }

        public bool IsShowBurger
        {
            get { return isShowBurger; }
            set
            {
                isShowBurger = value;
                OnPropertyChanged("IsShowBurger");
            }
        }

        /// <summary>
        /// A null backing value is replaced by the empty string and stored, so bindings never
        /// receive null; assigning null reads back as "".
        /// </summary>
        public string NavbarTitle
        {
            get
            {
                if (navbarTitle == null)
                {
                    navbarTitle = string.Empty;
                }

                return navbarTitle;
            }
            set
            {
                navbarTitle = value;
                OnPropertyChanged("NavbarTitle");
            }
        }

        public string NavbarSubTitle
        {
            get
            {
                if (navbarSubTitle == null)
                {
                    navbarSubTitle = string.Empty;
                }

                return navbarSubTitle;
            }
            set
            {
                navbarSubTitle = value;
                OnPropertyChanged("NavbarSubTitle");
            }
        }
        public bool IsShowFirstToolbar
        {
            get { return isShowFirstToolbar; }
            set
            {
                isShowFirstToolbar = value;
                OnPropertyChanged("IsShowFirstToolbar");
            }
        }

        public bool IsShowSecondToolbar
        {
            get { return isShowSecondToolbar; }
            set
            {
                isShowSecondToolbar = value;
                OnPropertyChanged("IsShowSecondToolbar");
            }
        }

        public bool IsShowThirdToolbar
        {
            get { return isShowThirdToolbar; }
            set
            {
                isShowThirdToolbar = value;
                OnPropertyChanged("IsShowThirdToolbar");
            }
        }

        public bool IsShowSelectToolbar
        {
            get { return isShowSelectToolbar; }
            set
            {
                isShowSelectToolbar = value;
                OnPropertyChanged("IsShowSelectToolbar");
            }
        }

		/// <summary>
		/// Each icon source starts as the same embedded resource image. The getter replaces null
		/// with an ImageSource made from the empty string through the implicit string conversion,
		/// so it never returns null.
		/// </summary>
		private ImageSource firstToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.Transparence.png");
        public ImageSource FirstToolbarItemSource
        {
            get
            {
                if (firstToolbarItemSource == null)
                {
                    firstToolbarItemSource = string.Empty;
                }

                return firstToolbarItemSource;
            }
            set
            {
                firstToolbarItemSource = value;
                OnPropertyChanged("FirstToolbarItemSource");
            }
        }

		private ImageSource secondToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.Transparence.png");
        public ImageSource SecondToolbarItemSource
        {
            get
            {
                if (secondToolbarItemSource == null)
                {
                    secondToolbarItemSource = string.Empty;
                }

                return secondToolbarItemSource;
            }
            set
            {
                secondToolbarItemSource = value;
                OnPropertyChanged("SecondToolbarItemSource");
            }
        }

		private ImageSource thirdToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.Transparence.png");
        public ImageSource ThirdToolbarItemSource
        {
            get
            {
                if (thirdToolbarItemSource == null)
                {
                    thirdToolbarItemSource = string.Empty;
                }

                return thirdToolbarItemSource;
            }
            set
            {
                thirdToolbarItemSource = value;
                OnPropertyChanged("ThirdToolbarItemSource");
            }
        }

		private ImageSource selectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.Transparence.png");
        public ImageSource SelectToolbarItemSource
        {
            get
            {
                if (selectToolbarItemSource == null)
                {
                    selectToolbarItemSource = string.Empty;
                }

                return selectToolbarItemSource;
            }
            set
            {
                selectToolbarItemSource = value;
                OnPropertyChanged("SelectToolbarItemSource");
            }
        }
		
        /// <summary>
        /// The setter notifies "FirstCommand" only; FirstToolbarCommand raises no notification of
        /// its own.
        /// </summary>
        public ToolbarItemCommand FirstCommand
        {
            get
            {
                return firstCommand;
            }
            set
            {
                firstCommand = value;
                OnPropertyChanged("FirstCommand");
            }
        }
		
		/// <summary>
		/// Invokes the delegate on every read, so a delegate that constructs a Command yields a new
		/// instance each time; returns null when no delegate is set.
		/// </summary>
		public Command FirstToolbarCommand
        {
            get { return this.FirstCommand != null ? this.FirstCommand() : null; }
        }

		public ToolbarItemCommand SecondCommand
        {
            get
            {
                return secondCommand;
            }
            set
            {
                secondCommand = value;
                OnPropertyChanged("SecondCommand");
            }
        }
		
		public Command SecondToolbarCommand
        {
            get { return this.SecondCommand != null ? this.SecondCommand() : null; }
        }

		public ToolbarItemCommand ThirdCommand
        {
            get
            {
                return thirdCommand;
            }
            set
            {
                thirdCommand = value;
                OnPropertyChanged("ThirdCommand");
            }
        }
		
		public Command ThirdToolbarCommand
        {
            get { return this.ThirdCommand != null ? this.ThirdCommand() : null; }
        }
		
		public Command SelectToolbarCommand
        {
            get { return this.SelectCommand != null ? this.SelectCommand() : null; }
        }

		/// <summary>
		/// Returns a new Command on each read. Executing it casts the current application to App
		/// and its main page to MainPage, then sets IsPresented to true; the cast throws if either
		/// type differs.
		/// </summary>
		public Command ShowBurgerMenuCommand
		{
			get
			{
				return new Command(() =>
				{
					var mainpage = (PELROBEX.Views.MainPage)(Application.Current as PELROBEX.App).MainPage;
					mainpage.IsPresented = true;
				});
			}
		}

        /// <summary>
        /// Each read returns a new Command whose async body guards with OnNavigateBack and then
        /// does all navigation on the main thread.
        /// </summary>
        public Command BackCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // Awaited before the guard so a pending proxy on a product detail page is
                    // handled before the page is left.
                    await CheckConfirmProxy();

					if (!this.OnNavigateBack)
					{
						System.GC.Collect();

						// Set before BeginInvokeOnMainThread and cleared only inside the queued
						// lambda, so the guard covers the whole asynchronous back flow.
						this.OnNavigateBack = true;
						var app = (Application.Current) as App;
						var mainPage = (MainPage)app.MainPage;

						if (mainPage != null)
						{
							Device.BeginInvokeOnMainThread(async () =>
							{
								// Subscribers to "popped" from a NavBarDTO sender are notified
								// before any page is rebuilt or popped.
								MessagingCenter.Send<NavBarDTO>(this, "popped");

								// LastOrDefault is the top of the detail stack, the page being
								// left; its view model says where to go back to through
								// PreviousPage and PreviousPageInitialData.
								var stackPage = mainPage.Detail.Navigation.NavigationStack;
								Page pgPrev = stackPage.LastOrDefault();
								if (pgPrev != null)
								{
									ViewModelBase vm = pgPrev.BindingContext as ViewModelBase;
									// With a PreviousPage name, the target page is recreated fresh
									// and navigated to; without one, the detail stack is simply
									// popped.
									if (!string.IsNullOrEmpty(vm.PreviousPage))
									{
										// On Android, the last App.PageStack entry, which belongs
										// to the page being left, is dropped before a case adds an
										// entry for the recreated page.
										if (Device.OS == TargetPlatform.Android)
										{
											if (App.PageStack != null && App.PageStack.Count > 0)
											{
												var prevPage = App.PageStack[App.PageStack.Count - 1];
												App.PageStack.Remove(prevPage);
											}
										}

										Page prevPage1 = null;
										// A name matching no case navigates nowhere, but
										// OnNavigateBack is still cleared at the end.
										switch (vm.PreviousPage)
										{
											case "CatalogPage":
												{
													// The loading indicator is disposed when this block
													// ends, before vm.Navigate runs.
													using (vm.Dialogs.Loading())
													{
														await Task.Delay(200);

														// List, site and lane are captured here and used
														// later inside the page factory callback.
														CatalogInitialDataDTO initialData = vm.PreviousPageInitialData as CatalogInitialDataDTO;
														var productList = initialData.ProductList;
														var site = initialData.SiteDescription;
														var lane = initialData.Lane;

														// When the page being left is a product detail page,
														// its proxy-bid and favorite flags are copied onto
														// the matching item (same item code and company
														// code), so the rebuilt list shows changes made
														// there.
														var prodDetail = pgPrev.BindingContext as ProductDetailPageViewModel;
														if (prodDetail != null)
														{
															var pdet = productList.FirstOrDefault(x => x.ItemCode == prodDetail.itemCode && x.CompanyCode == prodDetail.companyCode);
															if (pdet != null)
															{
																pdet.IsMyProxyBidItem = prodDetail.ProductDetail.IsMyProxyBidItem;
																pdet.IsFavorite = prodDetail.ProductDetail.IsFavorite;
															}
														}

														// Created on every platform but added to
														// App.PageStack only on Android; the factory
														// callback still sets its BindingContext either way.
														var stkObject = new StackObjectDTO();

														if (Device.OS == TargetPlatform.Android)
														{
															var mainPg = (Application.Current.MainPage as MainPage);
															// PageName is the type name without its namespace,
															// e.g. "PELROBEX.Views.CatalogPage" gives
															// "CatalogPage".
															stkObject.PageName = typeof(CatalogPage).ToString().Substring(typeof(CatalogPage).ToString().LastIndexOf('.') + 1);
															// The detail navigation stack is stored only when it
															// holds more than one page; otherwise PageStack
															// stays unset.
															if (mainPg.Detail.Navigation.NavigationStack.Count > 1)
															{
																stkObject.PageStack = mainPg.Detail.Navigation.NavigationStack;
															}
															App.PageStack.Add(stkObject);
														}

														// The factory callback loads data first, then sets
														// the view mode: IsShowThumbnail is always the
														// inverse of the saved IsShowList, so a saved false
														// shows thumbnails. It refreshes the list and links
														// the view model to the stack entry.
														prevPage1 = new NavigationPage(ViewFactory.CreatePage<CatalogPageViewModel, CatalogPage>(async (viewModel, p) =>
														{
															// ConfigureAwait(true) resumes on the captured
															// context, so the view model property sets that
															// follow run there.
															await viewModel.GetData(productList, site, lane, "CalendarPage").ConfigureAwait(true);
															viewModel.IsShowList = initialData.IsShowList;
															viewModel.IsShowThumbnail = !initialData.IsShowList;
															viewModel.RefreshList();
															stkObject.BindingContext = viewModel;
														
														}));

													}
												}
												// Navigation happens after the loading block has
												// closed, passing the rebuilt page and the case's
												// page name.
												await vm.Navigate(prevPage1, true, 0, "CatalogPage");
												break;

											case "SearchResultPage":
												{
													using (vm.Dialogs.Loading())
													{
														await Task.Delay(200);

														SearchPageInitialDataDTO initialData = vm.PreviousPageInitialData as SearchPageInitialDataDTO;
														var productList = initialData.ProductList;
														var criteria = initialData.SearchCriteria;

														var prodDetail = pgPrev.BindingContext as ProductDetailPageViewModel;
														if (prodDetail != null)
														{
															var pdet = productList.FirstOrDefault(x => x.ItemCode == prodDetail.itemCode && x.CompanyCode == prodDetail.companyCode);
															if (pdet != null)
															{
																pdet.IsMyProxyBidItem = prodDetail.ProductDetail.IsMyProxyBidItem;
																pdet.IsFavorite = prodDetail.ProductDetail.IsFavorite;
															}
														}

														var stkObject = new StackObjectDTO();

														if (Device.OS == TargetPlatform.Android)
														{
															var mainPg = (Application.Current.MainPage as MainPage);
															// PageName is derived from the type name exactly as
															// in the catalog case.
															stkObject.PageName = typeof(SearchResultPage).ToString().Substring(typeof(SearchResultPage).ToString().LastIndexOf('.') + 1);
															if (mainPg.Detail.Navigation.NavigationStack.Count > 1)
															{
																stkObject.PageStack = mainPg.Detail.Navigation.NavigationStack;
															}
															App.PageStack.Add(stkObject);
														}

														// Unlike the catalog case, this callback is
														// synchronous: InitData is called without awaiting.
														prevPage1 = new NavigationPage(ViewFactory.CreatePage<SearchResultPageViewModel, SearchResultPage>((viewModel, p) =>
														{
															viewModel.InitData(productList, criteria, "SearchPage");
															viewModel.IsShowList = initialData.IsShowList;
															viewModel.IsShowThumbnail = !initialData.IsShowList;
															viewModel.RefreshList();
															stkObject.BindingContext = viewModel;
														}));

													}
												}
												await vm.Navigate(prevPage1, true, 0, "SearchResultPage");
												break;

											case "MyFavorite":
												{
													using (vm.Dialogs.Loading())
													{
														await Task.Delay(200);

														// The saved initial data for this page is only the
														// list-mode flag, read through
														// TypeConverter.ToBoolean with false as its second
														// argument.
														bool isShowList = global::TypeConverter.ToBoolean(vm.PreviousPageInitialData, false);
														var stkObject = new StackObjectDTO();

														if (Device.OS == TargetPlatform.Android)
														{
															var mainPg = (Application.Current.MainPage as MainPage);
															stkObject.PageName = typeof(MyFavoritePage).ToString().Substring(typeof(MyFavoritePage).ToString().LastIndexOf('.') + 1);
															if (mainPg.Detail.Navigation.NavigationStack.Count > 1)
															{
																stkObject.PageStack = mainPg.Detail.Navigation.NavigationStack;
															}
															// This case removes the last entry a second time
															// before adding. With the earlier removal, a stack
															// [A, B, C] becomes [A, B], then [A], then [A, new].
															if (App.PageStack.Count > 0)
															{
																App.PageStack.RemoveAt(App.PageStack.Count - 1);
															}
															App.PageStack.Add(stkObject);
														}						
														
														prevPage1 = 
															new NavigationPage(ViewFactory.CreatePage<MyFavoritePageViewModel, MyFavoritePage>(async (viewModel, p) =>
															{
																// DisplayData runs only after GetData completes, and
																// the view mode is set in between.
																await viewModel.GetData("MyAccountPage");
																viewModel.IsShowList = isShowList;
																viewModel.IsShowThumbnail = !isShowList;
																viewModel.DisplayData();
																stkObject.BindingContext = viewModel;
															}));
													}
												}
												await vm.Navigate(prevPage1, true, 0, "MyFavorite");
												break;

											case "MyProxy":
												{
													using (vm.Dialogs.Loading())
													{
														await Task.Delay(200);

														// Same flow as the favorites case, applied to the
														// proxy-bid page and its view model.
														var isShowList = global::TypeConverter.ToBoolean(vm.PreviousPageInitialData, false);
														var stkObject = new StackObjectDTO();

														if (Device.OS == TargetPlatform.Android)
														{
															var mainPg = (Application.Current.MainPage as MainPage);
															stkObject.PageName = typeof(MyProxyBidPage).ToString().Substring(typeof(MyProxyBidPage).ToString().LastIndexOf('.') + 1);
															if (mainPg.Detail.Navigation.NavigationStack.Count > 1)
															{
																stkObject.PageStack = mainPg.Detail.Navigation.NavigationStack;
															}
															// As in the favorites case, this is a second removal
															// on top of the one done before the switch.
															if (App.PageStack.Count > 0)
															{
																App.PageStack.RemoveAt(App.PageStack.Count - 1);
															}
															App.PageStack.Add(stkObject);
														}

														prevPage1 = new NavigationPage(ViewFactory.CreatePage<MyProxyBidPageViewModel, MyProxyBidPage>(async (viewModel, p) =>
														{
															await viewModel.GetData("MyAccountPage");
															viewModel.IsShowList = isShowList;
															viewModel.IsShowThumbnail = !isShowList;
															viewModel.DisplayData();
															stkObject.BindingContext = viewModel;
														}));
													}
												}
												await vm.Navigate(prevPage1, true, 0, "MyFavorite");
												break;

											case "SearchPage":
												{
													using (vm.Dialogs.Loading())
													{
														await Task.Delay(200);

														// The saved initial data here is the search
														// criteria, copied field by field into the new view
														// model; Year is passed as text.
														var criteria = vm.PreviousPageInitialData as SearchCriteriaDTO;

														var stkObject = new StackObjectDTO();

														if (Device.OS == TargetPlatform.Android)
														{
															var mainPg = (Application.Current.MainPage as MainPage);
															stkObject.PageName = typeof(SearchPage).ToString().Substring(typeof(SearchPage).ToString().LastIndexOf('.') + 1);
															if (mainPg.Detail.Navigation.NavigationStack.Count > 1)
															{
																stkObject.PageStack = mainPg.Detail.Navigation.NavigationStack;
															}
															App.PageStack.Add(stkObject);
														}								

														prevPage1 = 
															new NavigationPage(ViewFactory.CreatePage<SearchPageViewModel, SearchPage>((viewModel, p) =>
															{	
																// IsFromBack is true while the fields are restored;
																// it is set back to false only on Android, after the
																// loading tasks finish.
																viewModel.IsFromBack = true;
																viewModel.ProductCategoryCode = criteria.ProductCategoryCode;
																viewModel.BrandCode = criteria.BrandCode;
																viewModel.ModelCode = criteria.ModelCode;
																viewModel.SubModelCode = criteria.SubModelCode;
																viewModel.CcID = criteria.CcID;
																viewModel.GearCode = criteria.GearCode;
																viewModel.Year = criteria.Year.ToString();
																
																if (Device.OS == TargetPlatform.Android)
																{	
																	// On Android, the callback's thread blocks until
																	// GetDataTask and whichever of the category, brand
																	// and model tasks exist have finished. Null tasks
																	// are left out because Task.WaitAll rejects null
																	// elements.
																	viewModel.GetDataTask.Wait();
																	var taskList = new List<Task>();
																	if (viewModel.ProductCatTask != null)
																	{
																		taskList.Add(viewModel.ProductCatTask);
																	}
																	if (viewModel.BrandTask != null)
																	{
																		taskList.Add(viewModel.BrandTask);
																	}
																	if (viewModel.ModelTask != null)
																	{
																		taskList.Add(viewModel.ModelTask);
																	}

																	Task.WaitAll(taskList.ToArray());
																	viewModel.IsFromBack = false;
																}
															}));
													}
												}
												await vm.Navigate(prevPage1, true, 0, "SearchPage");
												break;
					
											case "CalendarPage":
												{
													using (vm.Dialogs.Loading())
													{
														await Task.Delay(200);

														// The calendar and account pages are rebuilt with no
														// initial data and get no App.PageStack entry.
														prevPage1 = 
															new NavigationPage(ViewFactory.CreatePage<CalendarPageViewModel, CalendarPage>());
													}
												}
												await vm.Navigate(prevPage1, true, 0, "SearchPage");
												break;

											case "MyAccountPage":
												{
													using (vm.Dialogs.Loading())
													{
														await Task.Delay(200);

														prevPage1 =
															new NavigationPage(ViewFactory.CreatePage<MyAccountPageViewModel, MyAccountPage>());
													}
												}
												await vm.Navigate(prevPage1, true, 0, "MyAccountPage");
												break;
										}

									}
									else
									{
										// A plain pop under the loading indicator.
										// ConfigureAwait(false) means the guard reset that follows
										// may run off the main thread.
										using (vm.Dialogs.Loading())
										{
											await mainPage.Detail.Navigation.PopAsync().ConfigureAwait(false);
										}
									}
								}

								// Cleared whether or not any navigation happened, so the next back
								// tap is processed again.
								this.OnNavigateBack = false;
							});
						}
					}
                });
            }
        }

        public string TxtSelectAll
        {
            get { return txtSelectAll; }
            set { txtSelectAll = value;
                OnPropertyChanged("TxtSelectAll");
            }
        }

        public bool IsShowCancel
        {
            get { return isShowCancel; }
            set
            {
                isShowCancel = value;
                OnPropertyChanged("IsShowCancel");
            }
        }

        public bool IsShowDelete
        {
            get { return isShowDelete; }
            set
            {
                isShowDelete = value; 
                OnPropertyChanged("IsShowDelete");
            }
        }

        public string TxtDelete
        {
            // Three spaces are appended on read, for example "Delete" reads as "Delete   ". A null
            // backing value reads as "   " because concatenation treats null as empty.
            get { return txtDelete + "   "; }
            set { txtDelete = value;
                OnPropertyChanged("TxtDelete");
            }
        }

        public bool IsShowPrint
        {
            get { return isShowPrint; }
            set
            {
                isShowPrint = value;
                OnPropertyChanged("IsShowPrint");
            }
        }

        public bool IsShowShortcut
        {
            get { return isShowShortcut; }
            set
            {
                isShowShortcut = value;
                OnPropertyChanged("IsShowShortcut");
            }
        }

        public string TxtCancel
        {
            // Same three-space padding as TxtDelete.
            get { return txtCancel + "   "; }
            set { txtCancel = value;
                OnPropertyChanged("TxtCancel");
            }
        }

		public Command DeleteToolbarCommand
        {
            // Same lazy delegate pattern as FirstToolbarCommand; DeleteCommand has no notifying
            // wrapper.
            get { return this.DeleteCommand != null ? this.DeleteCommand() : null; }
        }

        public string TxtPrint
        {
            // Same three-space padding as TxtDelete.
            get { return txtPrint + "   "; }
            set { txtPrint = value; 
                OnPropertyChanged("TxtPrint");
            }
        }
        

		public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                OnPropertyChanged("Title");
           }
        }

		
		public Command PrintToolbarCommand
        {
            // Null when PrintCommand is unset; otherwise the delegate builds the Command on each
            // read.
            get { return this.PrintCommand != null ? this.PrintCommand() : null; }
        }

		public Command CancelToolbarCommand
        {
            // Null when CancelCommand is unset; otherwise the delegate builds the Command on each
            // read.
            get { return this.CancelCommand != null ? this.CancelCommand() : null; }
        }

        public bool IsShowNavbarTitle
        {
            get { return isShowNavbarTitle; }
            set
            {
                isShowNavbarTitle = value;
                OnPropertyChanged("IsShowNavbarTitle");
            }
        }

        public bool IsShowNavbarSubTitle
        {
            get { return isShowNavbarSubTitle; }
            set
            {
                isShowNavbarSubTitle = value;
                OnPropertyChanged("IsShowNavbarSubTitle");
            }
        }

        public bool IsShowTitle
        {
            get { return isShowTitle; }
            set
            {
                isShowTitle = value;
                OnPropertyChanged("IsShowTitle");
            }
        }

        /// <summary>
        /// Expects the main page to be a MainPage whose Detail is a NavigationPage. Only when the
        /// current detail page is a ProductDetailPage with proxy enabled does it await OnProxy;
        /// otherwise it completes without doing anything.
        /// </summary>
        public async Task CheckConfirmProxy()
        {
            var nav = (Xamarin.Forms.Application.Current.MainPage as MainPage).Detail as NavigationPage;
            if (nav.CurrentPage is ProductDetailPage)
            {
                ProductDetailPageViewModel productDetail = nav.CurrentPage.BindingContext as ProductDetailPageViewModel;
                if (productDetail.IsEnableProxy)
                {
                    await productDetail.OnProxy();
                }
            }
        }

        #endregion
    }
}
