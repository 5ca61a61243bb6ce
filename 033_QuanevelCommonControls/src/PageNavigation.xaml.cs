/*
 * Pages through a row count. TotalCount and PageSize give PageCount, PageIndex is clamped into
 * 1..PageCount, and the button strip in ContentPageNumber is rebuilt for the current page. A
 * change to TotalCount or PageSize runs InitData. A change to PageIndex rebuilds the strip through
 * UpdateNumber2 and then reports the new page through the PageChanged event and
 * PageChangedCommand. Button clicks and numbers typed into tbNumber feed back into PageIndex,
 * except that clicks are handed to a PageClicking subscriber when there is one. Team sets how many
 * page buttons show before the rest collapse into ellipses.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Quanevel.Common.Controls
{
    public partial class PageNavigation : UserControl
    {
        /// <summary>
        /// 总行数
        /// </summary>
        public static readonly DependencyProperty TotalCountProperty = DependencyProperty.Register("TotalCount", typeof(int),
            typeof(PageNavigation), new UIPropertyMetadata(0, (sender, e) =>
            {
                // A new row count can change PageCount, so the count is recomputed and the current
                // page is clamped again.
                var pager = sender as PageNavigation;
                if (pager == null) return;
                pager.InitData();
            }));

        /// <summary>
        /// 页码
        /// </summary>
        public static readonly DependencyProperty PageIndexProperty = DependencyProperty.Register("PageIndex", typeof(int),
            typeof(PageNavigation), new UIPropertyMetadata(1, (sender, e) =>
            {
                // WPF calls this only when the value really changes, so setting the current page
                // again neither rebuilds the strip nor raises PageChanged.
                var pager = sender as PageNavigation;
                pager.UpdateNumber2();
                pager.OnPageChanged(pager.PageIndex);
            }));

        /// <summary>
        /// 每页显示行数
        /// </summary>
        public static readonly DependencyProperty PageSizeProperty = DependencyProperty.Register("PageSize", typeof(int),
           typeof(PageNavigation), new UIPropertyMetadata(10, (sender, e) =>
           {
               var pager = sender as PageNavigation;
               if (pager == null) return;
               pager.InitData();
           }));

        /// <summary>
        /// 总页数
        /// </summary>
        public static readonly DependencyProperty PageCountProperty = DependencyProperty.Register("PageCount", typeof(int), typeof(PageNavigation),
            new UIPropertyMetadata(1));

        public static readonly DependencyProperty PageChangedCommandProperty = DependencyProperty.Register("PageChangedCommand", typeof(ICommand)
            , typeof(PageNavigation), null);




        /// <summary>
        /// 是否隐藏头尾
        /// </summary>
        public bool HideHeadAndTail
        {
            get;
            set;
        }               

        public PageNavigation()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 点击事件
        /// </summary>
        public event Action PageClicked;

        /// <summary>
        /// 用户通过点击方式导航时引发的事件
        /// </summary>
        public event Action<int> PageClicking;

        /// <summary>
        /// Group size, 10 by default; UpdateNumber reads the field and UpdateNumber2 reads it
        /// through Team.
        /// </summary>
        public int team = 10;

        public int Team
        {
            get { return team; }
            set { team = value; }
        }

        /// <summary>
        /// 页码改变后引发的事件
        /// 参数1：跳转页码
        /// </summary>
        public event Action<int> PageChanged;

        /// <summary>
        /// The event subscribers run first and the command second, and both receive the same new
        /// page number.
        /// </summary>
        protected void OnPageChanged(int pageIndex)
        {
            if (this.PageChanged != null)
            {
                this.PageChanged(pageIndex);
            }

            if (this.PageChangedCommand != null)
            {
                this.PageChangedCommand.Execute(pageIndex);
            }

        }

        /// <summary>
        /// 隐藏导航按钮
        /// </summary>
        public bool HideNavButton
        {
            set
            {
                // No dependency property backs this value; it reads and writes spNav's visibility
                // directly, so it only works after InitializeComponent has built spNav.
                this.spNav.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
            }
            get
            {
                return this.spNav.Visibility == Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 总数量
        /// </summary>
        public int TotalCount
        {
            set { SetValue(TotalCountProperty, value); }
            get { return (int)GetValue(TotalCountProperty); }
        }

        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex
        {
            set
            {
                this.SetValue(PageIndexProperty, value);
            }
            get { return (int)GetValue(PageIndexProperty); }
        }

        /// <summary>
        /// 页容量
        /// </summary>
        public int PageSize
        {
            set { this.SetValue(PageSizeProperty, value); }
            get { return (int)GetValue(PageSizeProperty); }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            // Only InitData assigns this, so PageCount always follows TotalCount and PageSize.
            private set
            {
                SetValue(PageCountProperty, value);
            }
            get
            {
                return (int)GetValue(PageCountProperty);
            }
        }

        public ICommand PageChangedCommand
        {
            get
            {
                return GetValue(PageChangedCommandProperty) as ICommand;
            }
            set
            {
                SetValue(PageChangedCommandProperty, value);
            }
        }

        /// <summary>
        /// If PageSize is below 1 and gets reset to 20, that set triggers the PageSize callback,
        /// which runs InitData again before this call goes on. Any clamp of PageIndex here fires
        /// the PageIndex callback, so shrinking TotalCount can raise PageChanged.
        /// </summary>
        private void InitData()
        {
            if (PageSize < 1)
            {
                PageSize = 20;
            }

            if (TotalCount == 0)
            {
                // Zero rows still give one page, so PageIndex 1 stays valid and the strip is never
                // empty.
                PageCount = 1;
            }
            else
            {
                // Rounds up. With 45 rows and 10 per page, 45 % 10 = 5 > 0 gives 4 + 1 = 5 pages;
                // 40 rows give exactly 4.
                PageCount = TotalCount % PageSize > 0 ? TotalCount / PageSize + 1 : TotalCount / PageSize;
            }

            if (PageIndex < 1)
            {
                PageIndex = 1;
            }

            // This must follow the PageCount update so the clamp uses the new count.
            if (PageIndex > PageCount)
            {
                PageIndex = PageCount;
            }

            // The strip is rebuilt even when PageIndex did not change, because PageCount may have
            // changed.
            UpdateNumber2();

        }

        private void b_Click(object sender, RoutedEventArgs e)
        {
            // This is raised for every click, including the disabled prev and next buttons, before
            // the target page is worked out.
            if (this.PageClicked != null)
            {
                this.PageClicked();
            }

            // The Tag holds the page as a string. The disabled "<" on page 1 carries 0, which is
            // clamped to 1, and the disabled ">" on the last page carries PageCount + 1, which is
            // clamped to PageCount.
            var index = Convert.ToInt32(((Button)sender).Tag);
            if (index < 1)
            {
                index = 1;
            }
            else if (index > PageCount)
            {
                index = PageCount;
            }

            // With a PageClicking subscriber, the control leaves PageIndex unchanged and passes
            // the page on to it directly on the UI thread. Without one, it navigates itself.
            if (this.PageClicking != null)
            {
                this.PageClicking(index);
            }
            else
            {
                // When the index equals the current page, no property change happens and so no
                // PageChanged is raised.
                this.PageIndex = index;
            }


        }

        /// <summary>
        /// Grouped layout in blocks of team pages. With team 10 and PageIndex 23, start_page = (22
        /// / 10) * 10 + 1 = 21, so buttons 21 to 30 are shown, capped at PageCount. "&lt;" targets
        /// (2 - 1) * 10 + 1 = 11, and "&gt;" appears when 30 &lt; PageCount and targets 31.
        /// </summary>
        private void UpdateNumber()
        {
            int number = 1;
            // 清除样式
            foreach (Button btn in this.ContentPageNumber.Children)
            {
                if (PageIndex == number)
                {
                    btn.Style = (Style)FindResource("NumberCur");
                }
                else
                {
                    btn.Style = (Style)FindResource("Number");
                }
                number++;
            }

            ContentPageNumber.Children.Clear();
            // 小于等于每组显示数量的情况
            if (PageCount <= team)
            {
                for (int i = 1; i <= PageCount; i++)
                {
                    ContentPageNumber.Children.Add(CreateButton(i.ToString(), i.ToString(), "第" + i.ToString() + "页", PageIndex == i ? "NumberCur" : "Number"));
                }
                return;
            }
            // 显示上一组按钮
            if (PageIndex > team)
            {
                ContentPageNumber.Children.Add(CreateButton("<", (((PageIndex - 1) / team - 1) * team + 1).ToString(), "上" + team.ToString() + "页", "pre", 30, new Thickness(5, 0, 5, 0)));
            }
            int start_page = ((PageIndex - 1) / team) * team + 1;
            // 显示页码
            for (int i = start_page, max_count = ((start_page + team - 1) < PageCount ? (start_page + team - 1) : PageCount); i <= max_count; i++)
            {
                ContentPageNumber.Children.Add(CreateButton(i.ToString(), i.ToString(), "第" + i.ToString() + "页", PageIndex == i ? "NumberCur" : "Number"));
            }
            // 显示下一组按钮
            if (((PageIndex - 1) / team + 1) * team < PageCount)
            {
                ContentPageNumber.Children.Add(CreateButton(">", (((PageIndex - 1) / team + 1) * team + 1).ToString(), "下" + team.ToString() + "页", "next", 30, new Thickness(5, 0, 5, 0)));
            }
        }

        /// <summary>
        /// 申请一个Button控件
        /// </summary>
        /// <param name="content">控件显示图表</param>
        /// <param name="tag">控件对应页码</param>
        /// <param name="tooptip">控件提示消息</param>
        /// <param name="style">控件样式，内容为对应样式名称</param>
        /// <param name="width">控件宽度</param>
        /// <param name="th">排列偏移位置</param>
        public Button CreateButton(string content, string tag, string tooptip, string style, double width = 22, Thickness th = new Thickness())
        {
            // FindResource throws when the style key is missing; every button is wired to b_Click,
            // so its Tag alone decides the target page.
            Button b = new Button();
            b.Content = content;
            b.Tag = tag;
            b.ToolTip = tooptip;
            b.Style = (Style)FindResource(style);
            b.Click += new RoutedEventHandler(b_Click);
            return b;
        }

        /// <summary>
        /// Windowed layout around the current page, with half = Team / 2. With Team 10 and 20
        /// pages: page 3 shows 1 to 6, "...", 20; page 8 shows 1, "...", 8 to 12, "...", 20; page
        /// 17 shows 1, "...", 15 to 19, 20. The prev and next buttons are always added, using the
        /// disabled styles at the ends.
        /// </summary>
        private void UpdateNumber2()
        {
            ContentPageNumber.Children.Clear();

            // 显示上一页按钮
            if (PageIndex > 1)
            {
                ContentPageNumber.Children.Add(CreateButton("<", (PageIndex - 1).ToString(), "上一页", "pre", 30, new Thickness(5, 0, 5, 0)));
            }
            else
            {
                ContentPageNumber.Children.Add(CreateButton("<", (PageIndex - 1).ToString(), "上一页", "preDisabled", 30, new Thickness(5, 0, 5, 0)));
            }

            if (PageCount <= Team)
            {
                for (int i = 1; i <= PageCount; i++)
                {
                    ContentPageNumber.Children.Add(CreateButton(i.ToString(), i.ToString(), "第" + i.ToString() + "页", PageIndex == i ? "NumberCur" : "Number"));
                }
            }
            else
            {
                // Near the start, pages 1 through half + 1 are listed; only the current one gets
                // NumberCur.
                if (PageIndex < Team / 2 + 1)
                {
                    for (int i = 1; i <= PageIndex; i++)
                    {
                        ContentPageNumber.Children.Add(CreateButton(i.ToString(), i.ToString(), "第" + i.ToString() + "页", PageIndex == i ? "NumberCur" : "Number"));
                    }

                    for (int i = PageIndex + 1; i <= Team / 2 + 1; i++)
                    {
                        ContentPageNumber.Children.Add(CreateButton(i.ToString(), i.ToString(), "第" + i.ToString() + "页", "Number"));
                    }
                    ContentPageNumber.Children.Add(new TextBlock() { Width = 16, Text = "...", VerticalAlignment = System.Windows.VerticalAlignment.Center, TextAlignment = TextAlignment.Center, Margin = new Thickness(3, 0, 0, 8) });
                }
                else
                {
                    ContentPageNumber.Children.Add(CreateButton("1", "1", "第1页", "Number"));
                    ContentPageNumber.Children.Add(new TextBlock() { Width = 16, Text = "...", VerticalAlignment = System.Windows.VerticalAlignment.Center, TextAlignment = TextAlignment.Center, Margin = new Thickness(3, 0, 0, 8) });
                    // Far from the end, a window starts at the current page (not centred on it)
                    // and ends with an ellipsis before the last page.
                    if (PageCount - PageIndex > Team / 2)
                    {
                        for (int i = PageIndex; i < PageIndex + Team / 2; i++)
                        {
                            ContentPageNumber.Children.Add(CreateButton(i.ToString(), i.ToString(), "第" + i.ToString() + "页", PageIndex == i ? "NumberCur" : "Number"));
                        }
                        ContentPageNumber.Children.Add(new TextBlock() { Width = 16, Text = "...", VerticalAlignment = System.Windows.VerticalAlignment.Center, TextAlignment = TextAlignment.Center, Margin = new Thickness(3, 0, 0, 8) });
                    }
                    else
                    {
                        // Near the end, the half pages just before the last one are listed, so
                        // they run straight into the last-page button.
                        for (int i = PageCount - Team / 2; i < PageCount; i++)
                        {
                            ContentPageNumber.Children.Add(CreateButton(i.ToString(), i.ToString(), "第" + i.ToString() + "页", PageIndex == i ? "NumberCur" : "Number"));
                        }
                    }

                }
                // Every collapsed layout ends with the last page, so PageCount is always one click
                // away.
                ContentPageNumber.Children.Add(CreateButton(PageCount.ToString(), PageCount.ToString(), "第" + PageCount.ToString() + "页", PageIndex == PageCount ? "NumberCur" : "Number"));
            }
            // 显示下一页按钮
            if (PageIndex < PageCount)
            {
                ContentPageNumber.Children.Add(CreateButton(">", (PageIndex + 1).ToString(), "下一页", "next", 30, new Thickness(5, 0, 5, 0)));
            }
            else
            {
                ContentPageNumber.Children.Add(CreateButton(">", (PageIndex + 1).ToString(), "下一页", "nextDisabled", 30, new Thickness(5, 0, 5, 0)));

            }

        }

        /// <summary>
        /// char.IsNumber also accepts Unicode numeric characters beyond ASCII digits, so a true
        /// result does not promise that int parsing succeeds; the caller still uses TryParse.
        /// </summary>
        public static bool IsNumber(string strNumber)
        {
            if (strNumber == null || strNumber.Length == 0)
            {
                return false;
            }
            foreach (char c in strNumber)
            {
                if (!char.IsNumber(c))
                {
                    return false;
                }
            }
            return true;
        }


        private void tbNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            int typedNumber;
            // Empty, non-numeric or overflowing text goes back to the current page. Setting Text
            // here raises TextChanged again, and that second pass is accepted because the text is
            // now valid.
            if (!IsNumber(this.tbNumber.Text.Trim()) || !int.TryParse(this.tbNumber.Text.Trim(), out typedNumber))
            {
                this.tbNumber.Text = PageIndex.ToString();
                return;
            }

            // Out-of-range input is reverted as well; with 5 pages, typing 9 restores the current
            // page number.
            if (int.Parse(this.tbNumber.Text.Trim()) < 1 || int.Parse(this.tbNumber.Text.Trim()) > PageCount)
            {
                this.tbNumber.Text = PageIndex.ToString();
                return;
            }

            // This runs the PageIndex callback, which rebuilds the strip and reports the change
            // unless the page is unchanged.
            this.PageIndex = int.Parse(this.tbNumber.Text.Trim());
        }
    }
}
