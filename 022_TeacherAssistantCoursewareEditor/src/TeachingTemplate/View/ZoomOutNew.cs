using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    /// <summary>
    /// Full-window viewer of a template's cards (gallery, time axis, knowledge tree, flop,
    /// classification): one card at a time, picture or formatted text, with previous/next and,
    /// for cards that have a back side, turning over. index is the 1-based card to open on.
    /// </summary>
    public class ZoomOutNew : Window
    {
        private readonly List<ImageText> items;
        private int current;
        private bool showFront;
        private readonly ContentControl cardHost = new ContentControl();
        private readonly Button flopButton = new Button { Content = "翻转", Margin = new Thickness(8), Padding = new Thickness(12, 4, 12, 4) };
        private readonly TextBlock pageText = new TextBlock { Foreground = Brushes.White, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(8) };

        public ZoomOutNew(List<ImageText> items, int index, string title, bool isFront)
        {
            this.items = items ?? new List<ImageText>();
            current = Math.Max(0, Math.Min(index - 1, this.items.Count - 1));
            showFront = isFront;
            Title = title;
            WindowState = WindowState.Maximized;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Background = Brushes.Black;

            Button previous = new Button { Content = "上一张", Margin = new Thickness(8), Padding = new Thickness(12, 4, 12, 4) };
            Button next = new Button { Content = "下一张", Margin = new Thickness(8), Padding = new Thickness(12, 4, 12, 4) };
            Button close = new Button { Content = "关闭", Margin = new Thickness(8), Padding = new Thickness(12, 4, 12, 4) };
            previous.Click += (s, e) => Move(-1);
            next.Click += (s, e) => Move(1);
            close.Click += (s, e) => Close();
            flopButton.Click += (s, e) => { showFront = !showFront; ShowCard(); };

            StackPanel bar = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            bar.Children.Add(previous);
            bar.Children.Add(pageText);
            bar.Children.Add(next);
            bar.Children.Add(flopButton);
            bar.Children.Add(close);

            DockPanel root = new DockPanel();
            DockPanel.SetDock(bar, Dock.Bottom);
            root.Children.Add(bar);
            root.Children.Add(cardHost);
            Content = root;

            KeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape) Close();
                else if (e.Key == Key.Left || e.Key == Key.PageUp) Move(-1);
                else if (e.Key == Key.Right || e.Key == Key.PageDown) Move(1);
            };
            ShowCard();
        }

        private void Move(int step)
        {
            int target = current + step;
            if (target < 0 || target >= items.Count)
            {
                return;
            }
            current = target;
            showFront = true;
            ShowCard();
        }

        private void ShowCard()
        {
            if (items.Count == 0)
            {
                cardHost.Content = null;
                pageText.Text = "";
                flopButton.Visibility = Visibility.Collapsed;
                return;
            }
            ImageText card = items[current];
            flopButton.Visibility = card.CanFlop && card.BackContent != null ? Visibility.Visible : Visibility.Collapsed;
            if (!showFront && card.BackContent != null)
            {
                card = card.BackContent;
            }
            pageText.Text = (current + 1) + "/" + items.Count;

            if (card.ShowImage && !string.IsNullOrEmpty(card.ContentImageName))
            {
                cardHost.Content = new Image { Source = Utils.PathToBitmapImage(card.ContentImageName), Stretch = Stretch.Uniform };
            }
            else if (!string.IsNullOrEmpty(card.ContentDocumentString))
            {
                FlowDocument document = XamlReader.Parse(card.ContentDocumentString) as FlowDocument;
                cardHost.Content = new FlowDocumentScrollViewer { Document = document, Background = Brushes.White, Margin = new Thickness(40) };
            }
            else
            {
                cardHost.Content = null;
            }
        }
    }
}
