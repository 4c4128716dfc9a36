/*
 * Builds a 180 by 180 barcode view from the Ccard setting when the view model is constructed, or
 * leaves ZxingQR null when that setting is null or empty.
 */
namespace TelbeLor.ViewModels
{
    using TelbeLor.Helpers;
    using Prism.Mvvm;
    using ZXing.Common;
    using ZXing.Net.Mobile.Forms;

    public class QRViewPageViewModel : BindableBase
    {
        private string _qrcode;
        private ZXingBarcodeImageView _zxingQR;
        public string QRCode
        {
            get => _qrcode;
            set => SetProperty(ref _qrcode, value);
        }

        public ZXingBarcodeImageView ZxingQR
        {
            get => _zxingQR;
            set => SetProperty(ref _zxingQR, value);
        }



        public QRViewPageViewModel()
        {
            // Ccard is read only here, so a later change, such as the clearing done in
            // ProfilePageViewModel, shows up only in a new instance.
            QRCode = Settings.Ccard;
            if (string.IsNullOrEmpty(QRCode))
            {
                ZxingQR = null;
            }
            else
            {
                ZXingBarcodeImageView barcode = new ZXingBarcodeImageView
                {
                    WidthRequest = 180,
                    HeightRequest = 180,
                    BarcodeValue = QRCode,
                    BarcodeOptions = new EncodingOptions
                    {
                        Height = 180,
                        Width = 180,
                    },
                };
                ZxingQR = barcode;
            }
        }
    }
}
