/*
 * Builds a CODE_128 barcode view once, in the constructor, from the card value in Settings.Ccard.
 * A null or empty value leaves ZxingBC null, so whatever displays it must cope with having no
 * barcode. Both properties raise change notification through SetProperty.
 */
using Prism.Mvvm;
using ZXing.Net.Mobile.Forms;
using ZXing;
using Xamarin.Forms;
using TelbeLor.Helpers;

namespace TelbeLor.ViewModels
{
    public class BCViewPageViewModel : BindableBase
    {
        string _qrcode;
        ZXingBarcodeImageView _zxingBC;
        public string QRCode
        {
            get { return _qrcode; }
            set { SetProperty(ref _qrcode, value); }
        }

        public ZXingBarcodeImageView ZxingBC
        {
            get { return _zxingBC; }
            set { SetProperty(ref _zxingBC, value); }
        }

        public BCViewPageViewModel()
        {
            this.QRCode = Settings.Ccard;
            if (string.IsNullOrEmpty(this.QRCode) == false)
            {
                // The encoder's Height and Width match the view's 180 by 24 request, so the
                // barcode image is produced at the size the view asks for.
                this.ZxingBC = new ZXingBarcodeImageView
                {
                    WidthRequest = 180,
                    HeightRequest = 24,
                    BarcodeValue = this.QRCode,
                    BarcodeFormat = BarcodeFormat.CODE_128,
                    BarcodeOptions = new ZXing.Common.EncodingOptions
                    {
                        Height = 24,
                        Width = 180
                    }

                };
            }
            else
            {
                this.ZxingBC = null;
            }
        }
    }
}
