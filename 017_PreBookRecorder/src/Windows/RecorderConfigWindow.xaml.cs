using System;
using System.ComponentModel;
using System.Windows;

namespace PreBookRecorder
{
    /// <summary>
    /// 录制设置窗口：微课名、录制区域与声音，开始录制。DstFilePath holds the saved mp4 once the window closes after a save.
    /// </summary>
    public partial class RecorderConfigWindow : Window
    {
        public RecorderConfigViewModel vm;

        public string DstFilePath { get; set; }

        /// <summary>
        /// Set when a host opened the window; its recording is started as MP4 (StartClick_B).
        /// </summary>
        private LaunchType? launchType;

        public RecorderConfigWindow()
        {
            InitializeComponent();
            vm = new RecorderConfigViewModel(this);
            vm.Model.PropertyChanged += Model_PropertyChanged;
            // Bound once shown, so a ChapterName set after construction is in the default name.
            Loaded += (o, e) => DataContext = vm.Model;
            Closed += (o, e) => vm.Close();
        }

        public RecorderConfigWindow(LaunchType launchType, string chapterName) : this()
        {
            this.launchType = launchType;
            vm.Model.ChapterName = chapterName;
        }

        /// <summary>
        /// 停止录制
        /// </summary>
        public void StopRecord()
        {
            vm.Close();
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "AreaType") return;
            switch ((ShotArea)vm.Model.AreaType)
            {
                case ShotArea.Maximized: rbMaximized.IsChecked = true; break;
                case ShotArea.WorkArea: rbWorkArea.IsChecked = true; break;
                default: rbCoustmized.IsChecked = true; break;
            }
        }

        private void Area_Checked(object sender, RoutedEventArgs e)
        {
            if (vm == null) return;
            if (sender == rbCoustmized)
            {
                vm.Model.AreaType = (int)ShotArea.Coustmized;
                return;
            }
            vm.Model.AreaType = (int)(sender == rbWorkArea ? ShotArea.WorkArea : ShotArea.Maximized);
            vm.Model.StartEnable = true;
            vm.Model.SelectedAreaIsValid = true;
        }

        /// <summary>
        /// A click on the custom area lets the user draw the area.
        /// </summary>
        private void Coustmized_Click(object sender, RoutedEventArgs e)
        {
            vm.Model.StartEnable = true;
            vm.Model.SelectedAreaIsValid = true;
            Hide();
            vm.CreateArea();
            vm.ss.Shoted += (bool w) =>
            {
                if (w) Show();
            };
        }

        private void Voice_Checked(object sender, RoutedEventArgs e)
        {
            if (vm == null) return;
            vm.Model.VoiceType = sender == rbVoiceIn ? 1 : sender == rbVoiceSys ? 2 : 0;
        }

        private void Start_Click(object sender, RoutedEventArgs e)
        {
            if (launchType.HasValue)
            {
                vm.StartClick_B();
            }
            else
            {
                vm.StartClick();
            }
        }
    }
}
