/*
 * A list box of score items that keeps a read-only IsValid flag telling whether the LimiteBox
 * controls inside it are in a usable state. Each item is wrapped in a ScorePointBoxItem container,
 * which receives a SetIsValid overload as a callback. SetIsValid walks the visual tree and sets
 * the flag. When SmartFocus is on, the Loaded event moves focus to the first blank NumericalBox.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using MireRa;
using TeacherAssistant.Marking.View;

namespace TeacherAssistant.Marking.Windows.Controls
{
    /// <summary>
    /// 分值选择框
    /// </summary>
    internal sealed class ScorePointBox : ListBox
    {
        #region 附加属性

        #region IsValid

        /// <summary>
        /// The key stays private, so only this class can write the value. It starts as true.
        /// </summary>
        private static readonly DependencyPropertyKey IsValidPropertyKey = DependencyProperty.RegisterReadOnly(
            "IsValid",
            typeof(bool),
            typeof(ScorePointBox),
            new PropertyMetadata(BooleanBoxes.TrueBox));

        public static readonly DependencyProperty IsValidProperty = IsValidPropertyKey.DependencyProperty;

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            private set => SetValue(IsValidPropertyKey, value);
        }

        #endregion

        #region IsKeyboardMode

        /// <summary>
        /// This is a plain property rather than a dependency property, so it cannot be bound and
        /// raises no change notice.
        /// </summary>
        public bool IsKeyboardMode { get; set; }

        #endregion

        #region SmartFocus

        public static readonly DependencyProperty SmartFocusProperty = DependencyProperty.Register(
            "SmartFocus",
            typeof(bool),
            typeof(ScorePointBox),
            new PropertyMetadata(BooleanBoxes.FalseBox, OnSmartFocusChanged));

        public bool SmartFocus
        {
            get => (bool)GetValue(SmartFocusProperty);
            set => SetValue(SmartFocusProperty, value);
        }



        #endregion

        #endregion

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            // IsValid is reset to true only in keyboard mode, when MarkService reports the box as
            // reviewable and it has items. Otherwise it keeps its last value.
            if (IsKeyboardMode && MarkService.GetIsReviewable(this) && HasItems)
            {
                SetIsValid(true);
            }

            base.OnItemsChanged(e);
        }

        #region 构造函数

        static ScorePointBox()
        {
            // The list itself takes no tab stop or focus, so keyboard focus goes to the controls
            // inside the items.
            IsTabStopProperty.OverrideMetadata(typeof(ScorePointBox), new FrameworkPropertyMetadata(BooleanBoxes.FalseBox));
            FocusableProperty.OverrideMetadata(typeof(ScorePointBox), new FrameworkPropertyMetadata(BooleanBoxes.FalseBox));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ScorePointBox), new FrameworkPropertyMetadata(typeof(ScorePointBox)));
        }

        public ScorePointBox()
        {
        }

        #endregion

        #region 覆写方法

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Each container is handed a SetIsValid overload, so an item can ask the list to
            // recompute IsValid.
            return new ScorePointBoxItem(SetIsValid);
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ScorePointBoxItem;
        }



        #endregion

        #region 私有方法

        private void SetIsValid(LimiteBox limiteBox)
        {
            SetIsValid(limiteBox.IsEditable);
        }

        /// <summary>
        /// In editable mode, any other LimiteBox with HasError makes the box invalid. Otherwise,
        /// any other LimiteBox with no SelectedItem does. The box argument leaves one control out
        /// of the check. With no LimiteBox descendants, the result is true.
        /// </summary>
        public void SetIsValid(bool isEditable, LimiteBox box = null)
        {
            if (isEditable)
            {
                foreach (var limiteBox in this.GetVisualDescendants<LimiteBox>())
                {
                    if (box != limiteBox && limiteBox.HasError)
                    {
                        IsValid = false;
                        return;
                    }
                }
            }
            else
            {
                foreach (var limiteBox in this.GetVisualDescendants<LimiteBox>())
                {
                    if (box != limiteBox && limiteBox.SelectedItem == null)
                    {
                        IsValid = false;
                        return;
                    }
                }
            }

            IsValid = true;
        }

        /// <summary>
        /// Returns whether focus reached the first NumericalBox whose text is null, empty or
        /// whitespace. Returns false if none is blank.
        /// </summary>
        private static bool SetFocus(NumericalBox[] descendants)
        {
            foreach (var descendant in descendants)
            {
                if (string.IsNullOrWhiteSpace(descendant.Text))
                {
                    return descendant.Focus();
                }
            }

            return false;
        }

        private static void ScorePointBox_Loaded(object sender, RoutedEventArgs e)
        {
            var descendants = ((ScorePointBox)sender).GetVisualDescendants<NumericalBox>().ToArray();

            if (!SetFocus(descendants))
            {
                // If nothing was blank, the first NumericalBox gets focus. If there are none,
                // nothing happens.
                descendants.FirstOrDefault()?.Focus();
            }
        }

        private static void OnSmartFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (ScorePointBox)d;

            // The callback fires only when the value actually changes, so the static handler is
            // never subscribed twice.
            if ((bool)e.NewValue)
            {
                box.Loaded += ScorePointBox_Loaded;
            }
            else
            {
                box.Loaded -= ScorePointBox_Loaded;
            }
        }

        #endregion
    }
}
