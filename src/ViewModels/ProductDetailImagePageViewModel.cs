/*
 * Holds the state of a full-screen viewer over a collection of product images, tracking which
 * image is shown and whether it is the first or the last. Initial loads the collection and the
 * starting index. After that, swipes, arrow buttons and tapping an item each move DefaultIndex and
 * swap MainImage to the matching item. Every change of DefaultIndex runs CheckIndex, which
 * recomputes the first and last flags both as bindable properties and as static fields. Moves are
 * announced through MessagingCenter: "RightAnimation" or "LeftAnimation" for swipes, and
 * "SizeReset" for taps and buttons.
 */
using PELROBEX.DTO.DTOs;
using CYNENOR.LiveBid.Mobile.Adapter;
using System;
using System.Collections.ObjectModel;
using XLabs.Ioc;
using XLabs.Forms.Mvvm;
using PCLStorage;
using Xamarin.Forms;

namespace PELROBEX.ViewModels
{
    public class ProductDetailImagePageViewModel : ViewModelBase
    {
        private int defaultIndex = 0;

        /// <summary>
        /// These are static, so they reflect whichever instance last ran CheckIndex, not
        /// necessarily this one.
        /// </summary>
        public static bool FirstIndex;
        public static bool LastIndex;
        private bool firstIndexView;

        public bool FirstIndexView
        {
            get { return firstIndexView; }
            set { SetObservableProperty(ref firstIndexView, value); OnPropertyChanged(); }
        }

        private bool lastIndexView;

        public bool LastIndexView
        {
            get { return lastIndexView; }
            set { SetObservableProperty(ref lastIndexView, value); OnPropertyChanged(); }
        }



        public override void OnViewDisappearing()
        {
            base.OnViewDisappearing();
        }


        public int DefaultIndex
        {
            get { return defaultIndex; }
            // The setter runs CheckIndex, which reads ProductDetail.Count, so the collection must
            // be in place before the index is assigned.
            set
            {
                SetObservableProperty(ref defaultIndex, value);
                OnPropertyChanged();
                CheckIndex();
            }
        }

        /// <summary>
        /// รับค่าของ ProductDetailImageDTO ชุดทั้งหมดมาเพื่อแสดง
        /// productDetailImage รับค่าielistของ ProductDetailImageDTO
        /// productName , licensePlateNo คือ ค่า String ที่ใช้แสดงส่วนหัว ProductDetailImageDTO
        /// index คือตำแหน่งของรูปที่จะแสดงเป็นรูปแรก
        /// </summary>
        public void Initial(ObservableCollection<ProductDetailImageDTO> productDetailImage, string productName = "", string licensePlateNo = "", int index = 0)
        {
            // This clears the collection currently held before the reference is replaced, unless
            // it is the one passed in again.
            if (!ReferenceEquals(ProductDetail, productDetailImage))
                ProductDetail.Clear();
            this.MainImage = null;
            this.ProductDetail = productDetailImage;
            // The index is not checked: an empty collection or an out-of-range index makes the
            // indexer throw before DefaultIndex and the nav bar are updated.
            this.MainImage = ProductDetail[index].ProductImage;
            // This is assigned after ProductDetail is replaced, so CheckIndex counts the new
            // collection rather than the old one.
            this.DefaultIndex = index;

            NavBarDetail.NavbarTitle = productName;
            NavBarDetail.NavbarSubTitle = licensePlateNo;
            NavBarDetail.IsShowNavbarTitle = true;
            NavBarDetail.IsShowNavbarSubTitle = true;
            NavBarDetail.IsShowTitle = false;

        }

        public ProductDetailImagePageViewModel()
        {
            NavBarDetail.IsShowBack = true;
        }

        ObservableCollection<ProductDetailImageDTO> productDetail;

        public ObservableCollection<ProductDetailImageDTO> ProductDetail
        {
            get
            {
                // The getter never returns null; if the setter stored null, the next read replaces
                // it with an empty collection.
                if (productDetail == null)
                {
                    productDetail = new ObservableCollection<ProductDetailImageDTO>();
                }
                return productDetail;
            }
            set
            {
                productDetail = value;
            }
        }

        ImageSource mainImage;
        public ImageSource MainImage
        {
            get
            {
                return mainImage;
            }
            set
            {
                SetProperty(ref mainImage, value);
                OnPropertyChanged();
            }
        }

        public Command SelectItemIndex
        {
            get
            {
                // A new Command is built on every read of this property, and OnViewAppearing hands
                // one to each item.
                return new Command<ProductDetailImageDTO>((dto) =>
                {
                    if (ProductDetail != null)
                    {
                        // An item not found in the collection gives -1, and tapping the image
                        // already shown matches DefaultIndex; both cases change nothing and send
                        // no message.
                        int id = ProductDetail.IndexOf(dto);
                        if (id > -1 && DefaultIndex != id)
                        {
                            this.DefaultIndex = id;
                            this.MainImage = ProductDetail[id].ProductImage;
                            GC.Collect();
                            MessagingCenter.Send<ProductDetailImagePageViewModel>(this, "SizeReset");
                        }
                    }
                });
            }
        }



        public void RightSwipe()
        {
            // Example: with 4 images and DefaultIndex 3, the check 4 <= 3 fails, so the index
            // stays put and no animation message is sent.
            if (DefaultIndex + 1 <= ProductDetail.Count - 1)
            {
                DefaultIndex++;
                MainImage = ProductDetail[DefaultIndex].ProductImage;
                MessagingCenter.Send<ProductDetailImagePageViewModel>(this, "RightAnimation");

            }

            // The swipe flag is cleared whether or not the index moved, including at the last
            // image.
            SS.Xamarin.Controls.PinchToZoomContainer.IsCallSwipe = false;
        }

        public void LeftSwipe()
        {
            // At index 0 the check -1 >= 0 fails, so a left swipe on the first image only clears
            // the swipe flag.
            if (DefaultIndex - 1 >= 0)
            {
                DefaultIndex--;
                MainImage = ProductDetail[DefaultIndex].ProductImage;
                MessagingCenter.Send<ProductDetailImagePageViewModel>(this, "LeftAnimation");

            }
            SS.Xamarin.Controls.PinchToZoomContainer.IsCallSwipe = false;
        }

        /// <summary>
        /// Example: 3 images at index 2 gives FirstIndex false and LastIndex true. A single image
        /// at index 0 sets both flags true. With an empty collection, Count - 1 is -1, so LastIndex
        /// stays false.
        /// </summary>
        public void CheckIndex()
        {
            if (DefaultIndex == 0)
            {
                FirstIndexView = true;
                FirstIndex = true;
            }
            else
            {
                FirstIndexView = false;
                FirstIndex = false;
            }
            if (DefaultIndex == ProductDetail.Count - 1)
            {
                LastIndexView = true;
                LastIndex = true;
            }
            else
            {
                LastIndexView = false;
                LastIndex = false;
            }
        }
        public Command BtnRightCommand
        {
            get
            {
                return new Command(() =>
                {

                    // This has the same bound as RightSwipe but sends "SizeReset" instead of an
                    // animation message, and it leaves the swipe flag alone.
                    if (DefaultIndex + 1 <= ProductDetail.Count - 1)
                    {
                        DefaultIndex++;
                        MainImage = ProductDetail[DefaultIndex].ProductImage;
                        MessagingCenter.Send<ProductDetailImagePageViewModel>(this, "SizeReset");
                    }
                });
            }
        }

        public Command BtnLeftCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (DefaultIndex - 1 >= 0)
                    {
                        DefaultIndex--;
                        MainImage = ProductDetail[DefaultIndex].ProductImage;
                        MessagingCenter.Send<ProductDetailImagePageViewModel>(this, "SizeReset");
                    }
                });
            }
        }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            // This reads the field rather than the property, so checking does not create an empty
            // collection. Each appearance reassigns every item's SelectCommand.
            if (productDetail != null && productDetail.Count > 0)
            {
                foreach (var item in productDetail)
                {
                    item.SelectCommand = SelectItemIndex;
                }
            }
        }

    }
}
