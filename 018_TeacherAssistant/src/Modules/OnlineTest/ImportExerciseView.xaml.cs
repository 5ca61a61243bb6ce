using System;
using System.IO;
using System.Windows;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Controls;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using TeacherAssistant.Models;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// 从 Word 文档导入习题到当前章节；导入成功后 ImportOk 让列表重新查询
    /// </summary>
    public partial class ImportExerciseView : TWindow
    {
        private readonly TeachingChapter chapter;

        public Action ImportOk;

        public ImportExerciseView(TeachingChapter chapter)
        {
            InitializeComponent();
            this.chapter = chapter;
        }

        private void Choose_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Word文档(*.doc;*.docx)|*.doc;*.docx" };
            if (dialog.ShowDialog(this) == true)
            {
                filePath.Text = dialog.FileName;
            }
        }

        private void Import_Click(object sender, RoutedEventArgs e)
        {
            string file = filePath.Text;
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                tip.Text = "请选择要导入的文档";
                return;
            }
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            importButton.IsEnabled = false;
            tip.Text = "导入中，请稍候...";
            AsyncHelper.DoAsync(() =>
            {
                string json = OnlineTestManager.Instance.ImportExercises(file, chapter, p => Dispatcher.BeginInvoke(new Action(() => progress.Value = p)));
                JObject answer = null;
                try { answer = string.IsNullOrEmpty(json) ? null : JObject.Parse(json); }
                catch (Exception ex) { Logger.Log.Error("导入习题的应答不是JSON", ex); }
                return new JsonResultAgent(answer, null, null);
            }, r =>
            {
                importButton.IsEnabled = true;
                if (r.Error == null && r.Result.IsSucceed)
                {
                    tip.Text = "导入成功";
                    if (ImportOk != null) ImportOk();
                }
                else
                {
                    Logger.Log.Error("导入习题失败！", r.Error);
                    tip.Text = r.Error == null && !string.IsNullOrEmpty(r.Result.ResultMsg) ? r.Result.ResultMsg : "导入失败，请稍候再试";
                }
            });
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
