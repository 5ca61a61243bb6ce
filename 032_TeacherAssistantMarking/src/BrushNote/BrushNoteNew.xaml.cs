using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MireRa.Logger;
using Newtonsoft.Json.Linq;
using TeacherAssistant.Marking.Model;
using TeacherAssistant.Marking.Services;

namespace TeacherAssistant.Marking.View
{
    /// <summary>
    /// 批改画板：试卷图片上放置对、半对、错、圈、文字批注和墨迹。
    /// </summary>
    public partial class BrushNoteNew : UserControl
    {
        /// <summary>
        /// Opens (true) or closes the phrase choice for a text note.
        /// </summary>
        public static Action<bool, ShapeTextBox> OpenClose;

        /// <summary>
        /// Ends the editing of the text notes.
        /// </summary>
        public static Action ClearTextbox;

        /// <summary>
        /// Reopens a finished text note for editing.
        /// </summary>
        public static Action<ShapeTextBoxReadOnly> InsertTextAction;

        private MarkPage markPage;
        private Paper paper;
        private int fontSize = 20;
        private int revokedMode;
        private ShapeTextBox phraseTarget;

        public BrushNoteType BrushNoteType { get; set; }

        public string SententComment { get; private set; }

        public string SententDetail { get; private set; }

        public BrushNoteNew()
        {
            InitializeComponent();
            OpenClose = (isOpen, box) => phraseTarget = isOpen ? box : null;
            ClearTextbox = EndTextEditing;
            InsertTextAction = ReopenText;
        }

        internal void SetMarkPage(MarkPage page)
        {
            markPage = page;
        }

        public void MarkComm(bool isChecked, BrushNoteType type)
        {
            SetMode(isChecked ? type : BrushNoteType.None);
        }

        public void TextComm(bool isChecked)
        {
            SetMode(isChecked ? BrushNoteType.Text : BrushNoteType.None);
        }

        public void PenComm(bool isChecked)
        {
            SetMode(isChecked ? BrushNoteType.Pen : BrushNoteType.None);
        }

        /// <summary>
        /// Mode 1: a click removes the mark under it (or the stroke under it); mode 3: removes every
        /// mark and stroke.
        /// </summary>
        public void RevokedComm(int mode)
        {
            revokedMode = mode;
            if (mode == 3)
            {
                canvas.Children.Clear();
                inkCanvas.Strokes.Clear();
                SetMode(BrushNoteType.None);
            }
            else
            {
                SetMode(BrushNoteType.Erase);
            }
        }

        public void ResetBrushNoteType()
        {
            SetMode(BrushNoteType.None);
        }

        public void SetFontSize(int size)
        {
            fontSize = size;
            foreach (var box in canvas.Children.OfType<ShapeTextBox>())
                box.FontSize = size;
        }

        /// <summary>
        /// A chosen phrase goes into the note that asked for it, or into a new note.
        /// </summary>
        public void TextSelectComm(string text, int size)
        {
            if (phraseTarget != null)
            {
                phraseTarget.Text = text;
                return;
            }
            var box = new ShapeTextBox { Text = text, FontSize = size };
            Place(box, 20, 20 + canvas.Children.Count * 10);
        }

        public void SetCurrentPaper(Paper paper)
        {
            this.paper = paper;
            canvas.Children.Clear();
            inkCanvas.Strokes.Clear();
            phraseTarget = null;
            slices.ItemsSource = paper?.ExamineeSheetSlices;
            var correct = paper?.EnglishResult?.CorrectData;
            SententComment = correct?.Comment;
            SententDetail = correct?.SentenceCommentsList == null ? null
                : string.Join(Environment.NewLine, correct.SentenceCommentsList.SelectMany(item => item.Suggestions ?? new List<Suggestions>()).Select(item => item.Message));
            if (paper == null)
                return;
            foreach (var graffiti in (paper.Graffitis ?? new List<object>()).OfType<JObject>().Select(item => item.ToObject<Graffiti>()))
            {
                var shape = CreateShape((BrushNoteType)graffiti.PropertieType);
                if (shape != null)
                    Place(shape, graffiti.X, graffiti.Y);
            }
            foreach (var annotation in (paper.Annotations ?? new List<object>()).OfType<JObject>().Select(item => item.ToObject<GraffitiAdd>()))
            {
                Place(new ShapeTextBoxReadOnly { Text = annotation.Comments, FontSize = fontSize }, annotation.X, annotation.Y);
            }
        }

        /// <summary>
        /// Ends text editing and saves the marks and notes of the paper on screen.
        /// </summary>
        public async void InvokeComplete()
        {
            EndTextEditing();
            if (paper == null)
                return;
            var graffitis = new List<Graffiti>();
            var annotations = new GraffitiAdds { MarkID = paper.MarkID };
            int index = 0;
            foreach (FrameworkElement element in canvas.Children)
            {
                int x = (int)Canvas.GetLeft(element), y = (int)Canvas.GetTop(element);
                int w = (int)element.ActualWidth, h = (int)element.ActualHeight;
                if (element is ShapeTextBoxReadOnly note)
                {
                    annotations.Data.Add(new GraffitiAdd { MarkID = paper.MarkID, MarkerID = paper.MarkerID, Comments = note.Text, X = x, Y = y, W = w, H = h, Index = ++index });
                }
                else if (element.Tag is BrushNoteType type)
                {
                    graffitis.Add(new Graffiti { MarkId = paper.MarkID, MarkerId = paper.MarkerID, PropertieType = (int)type, X = x, Y = y, W = w, H = h, Index = ++index });
                }
            }
            var result = await MarkingService.SaveGraffitisAsync(graffitis);
            if (result.IsSuccess)
                result = await MarkingService.SaveAnnotationsAsync(annotations);
            if (!result.IsSuccess)
                Log.Warn("保存批注失败：" + result.Desc);
        }

        private void SetMode(BrushNoteType type)
        {
            BrushNoteType = type;
            bool ink = type == BrushNoteType.Pen;
            inkCanvas.IsHitTestVisible = ink;
            inkCanvas.EditingMode = ink ? InkCanvasEditingMode.Ink : InkCanvasEditingMode.None;
            canvas.IsHitTestVisible = !ink;
        }

        private static FrameworkElement CreateShape(BrushNoteType type)
        {
            FrameworkElement shape;
            switch (type)
            {
                case BrushNoteType.Correct: shape = new ShapeCorrect(); break;
                case BrushNoteType.HalfCorrect: shape = new ShapeHalfCorrect(); break;
                case BrushNoteType.Erro: shape = new ShapeErro(); break;
                case BrushNoteType.Circle: shape = new ShapeCircle(); break;
                default: return null;
            }
            shape.Tag = type;
            return shape;
        }

        private void Place(FrameworkElement element, double x, double y)
        {
            Canvas.SetLeft(element, x);
            Canvas.SetTop(element, y);
            canvas.Children.Add(element);
        }

        private void canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var point = e.GetPosition(canvas);
            if (BrushNoteType == BrushNoteType.Erase)
            {
                // The stroke under the point goes first, else the mark the click landed on.
                var strokes = inkCanvas.Strokes.HitTest(point, 8);
                if (strokes.Count > 0)
                {
                    inkCanvas.Strokes.Remove(strokes);
                    return;
                }
                var element = e.OriginalSource as DependencyObject;
                while (element != null && !ReferenceEquals(System.Windows.Media.VisualTreeHelper.GetParent(element), canvas))
                    element = System.Windows.Media.VisualTreeHelper.GetParent(element);
                if (element is UIElement child)
                    canvas.Children.Remove(child);
                return;
            }
            if (!ReferenceEquals(e.OriginalSource, canvas))
                return;
            if (BrushNoteType == BrushNoteType.Text)
            {
                EndTextEditing();
                Place(new ShapeTextBox { FontSize = fontSize }, point.X, point.Y);
                return;
            }
            var shape = CreateShape(BrushNoteType);
            if (shape != null)
                Place(shape, point.X, point.Y);
        }

        /// <summary>
        /// Each note being edited becomes a finished one; an empty note is dropped.
        /// </summary>
        private void EndTextEditing()
        {
            foreach (var box in canvas.Children.OfType<ShapeTextBox>().ToList())
            {
                int i = canvas.Children.IndexOf(box);
                canvas.Children.Remove(box);
                if (!string.IsNullOrWhiteSpace(box.Text))
                {
                    var note = new ShapeTextBoxReadOnly { Text = box.Text, FontSize = box.FontSize };
                    Canvas.SetLeft(note, Canvas.GetLeft(box));
                    Canvas.SetTop(note, Canvas.GetTop(box));
                    canvas.Children.Insert(i, note);
                }
            }
            phraseTarget = null;
        }

        private void ReopenText(ShapeTextBoxReadOnly note)
        {
            EndTextEditing();
            int i = canvas.Children.IndexOf(note);
            if (i < 0)
                return;
            canvas.Children.Remove(note);
            var box = new ShapeTextBox { Text = note.Text, FontSize = note.FontSize };
            Canvas.SetLeft(box, Canvas.GetLeft(note));
            Canvas.SetTop(box, Canvas.GetTop(note));
            canvas.Children.Insert(i, box);
        }
    }
}
