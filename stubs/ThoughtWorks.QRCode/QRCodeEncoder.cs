// Stands in for ThoughtWorks.QRCode (QRCodeEncoder / QRCodeDecoder), which no registry serves; the
// encoding is done by the QRCoder package. QRCoder has no decoder: QRCodeDecoder.decode throws
// NotSupportedException, which its caller (UserManager.DeQRCode) logs and answers with "".
using System;
using System.Drawing;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE { ALPHA_NUMERIC, NUMERIC, BYTE }

        public enum ERROR_CORRECTION { L, M, Q, H }

        public ENCODE_MODE QRCodeEncodeMode { get; set; } = ENCODE_MODE.BYTE;

        /// <summary>Pixels per module, 1 to 50.</summary>
        public int QRCodeScale { get; set; } = 4;

        /// <summary>1 to 40; 0 picks the smallest version that fits.</summary>
        public int QRCodeVersion { get; set; }

        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; } = ERROR_CORRECTION.M;

        public Bitmap Encode(string content)
        {
            var level = (QRCodeGenerator.ECCLevel)Enum.Parse(typeof(QRCodeGenerator.ECCLevel), QRCodeErrorCorrect.ToString());
            using (var generator = new QRCodeGenerator())
            using (var data = generator.CreateQrCode(content, level, QRCodeEncodeMode == ENCODE_MODE.BYTE, false, QRCodeGenerator.EciMode.Default, QRCodeVersion > 0 ? QRCodeVersion : -1))
            using (var code = new QRCoder.QRCode(data))
            {
                return code.GetGraphic(QRCodeScale);
            }
        }
    }

    public class QRCodeDecoder
    {
        public string decode(Data.QRCodeBitmapImage image)
        {
            throw new NotSupportedException("QR code decoding is not available (QRCoder only encodes).");
        }
    }
}

namespace ThoughtWorks.QRCode.Codec.Data
{
    public class QRCodeBitmapImage
    {
        public QRCodeBitmapImage(Bitmap image)
        {
            Image = image;
        }

        public Bitmap Image { get; private set; }
    }
}
