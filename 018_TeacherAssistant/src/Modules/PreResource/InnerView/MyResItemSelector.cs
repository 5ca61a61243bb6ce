/*
 * Picks the item template for my-resource entries: items being uploaded or synced get the
 * uploading template, all others the normal one, and a presenter already showing either template
 * keeps it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.Modules.ResBase;
using TeacherAssistant.Models;

namespace TeacherAssistant.Modules.PreResource.InnerView
{
    public class MyResItemSelector : DataTemplateSelector
    {
        private DataTemplate myTemplateNomal;
        private DataTemplate myTemplateUploading;

        public DataTemplate MyTemplateNomal
        {
            get { return myTemplateNomal; }
            set { myTemplateNomal = value; }
        }

        public DataTemplate MyTemplateUploading
        {
            get { return myTemplateUploading; }
            set { myTemplateUploading = value; }
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
             var presenter = container as ContentPresenter;

             // Returning the current template means the choice is not redone, even if ResSyncState
             // has changed since.
             if (presenter.ContentTemplate!= null && (presenter.ContentTemplate.Equals(this.MyTemplateNomal)||presenter.ContentTemplate.Equals(this.MyTemplateUploading)))
            {
                return presenter.ContentTemplate;
            }

            // The item must be a ResFileModel, since its sync state is read directly.
            var vm = item as ResFileModel;
            if (vm.ResSyncState==ResSyncState.UpLoading|| vm.ResSyncState == ResSyncState.Syncing)
            {
                return MyTemplateUploading;
            }
            return MyTemplateNomal;
        }
    }
}
