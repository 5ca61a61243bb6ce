using System.Drawing;
using System.Drawing.Drawing2D;
using TeacherAssistant.CoursewareEditor.BookReader.Reader;

namespace TeacherAssistant.CoursewareEditor.BookReader.ImgReader
{
    /// <summary>
    /// Reads an image book (a folder of encrypted page images described by TeacherAssitantCatalog).
    /// </summary>
    public class TeacherAssistantReader : BitmapReader
    {
        private readonly TeacherAssitantCatalog _tac;

        public TeacherAssistantReader(TeacherAssitantCatalog tac)
        {
            _tac = tac;
            CurPageNo = tac.DefualtPage;
        }

        public override int Count
        {
            get { return _tac.Pages == null ? 0 : _tac.Pages.Count; }
        }

        protected override SizeF GetPageSize(int index)
        {
            return new SizeF(_tac.Width, _tac.Height);
        }

        protected override Bitmap RenderPage(int index, float scale)
        {
            Bitmap page = _tac.GetBitmap(_tac.Pages[index].PageShow);
            if (scale <= 0 || scale == 1.0F)
            {
                return page;
            }
            using (page)
            {
                var result = new Bitmap(System.Math.Max(1, (int)(page.Width * scale)), System.Math.Max(1, (int)(page.Height * scale)));
                using (Graphics g = Graphics.FromImage(result))
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.DrawImage(page, 0, 0, result.Width, result.Height);
                }
                return result;
            }
        }
    }
}
