/*
 * Applies the current page's background to every other page of a course as one undoable step. The
 * constructor builds one ChangePageBackground per other page, and each one captures that page's
 * old background at that moment. GetNewBackground then copies the current page's image path or
 * brush into all of them as the new state. Undo and Redo replay every per-page record and then
 * rebuild the course thumbnails.
 */
using System;
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.Model;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.PageManager;
using System.Windows;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList
{
	public class ChangeAllPageBackground : ActionModelBase
	{
		private Courseware Course;
		private Action<Courseware> BuildAllPageThumbnailImage;
		private List<ChangePageBackground> _changePageList = new List<ChangePageBackground>();

		/// <summary>
		/// currentPage is skipped by reference because it already shows the new background. A
		/// course with only that page gives an empty list.
		/// </summary>
		public ChangeAllPageBackground(Courseware course, CoursePage currentPage, Action<CoursePage> resetBackgroundMethod, Action<Courseware> buildAllPageThumbnailImage)
		{
			this.Course = course;
			this.BuildAllPageThumbnailImage = buildAllPageThumbnailImage;
			foreach (var coursePage in course.pageList)
			{
				if (coursePage != currentPage)
				{
					ChangePageBackground model = new ChangePageBackground(coursePage);
					model.ResetBackgroundMethod = resetBackgroundMethod;
					ChangePageList.Add(model);
				}
			}
		}
		/// <summary>
		/// Must run after the current page's background is set and before any replay, since only
		/// this sets the new values. An ImageBrush is stored as the page's image path. Any other
		/// brush is stored as a Color, and the same brush instance is given to every page.
		/// </summary>
		public void GetNewBackground(CoursePage currentPage)
		{
			if (currentPage.DesingerCanvas.Background is ImageBrush)
			{
				string imagePath = currentPage.BackgroundImagePath;
				foreach (var model in ChangePageList)
				{
					model.NewBackgroundType = ChangePageType.Image;
					model.NewImagePath = imagePath;
				}
			}
			else
			{
				Brush brush = currentPage.DesingerCanvas.Background;
				foreach (var model in ChangePageList)
				{
					model.NewBackgroundType = ChangePageType.Color;
					model.NewBrush = brush;
				}
			}
		}

		public List<ChangePageBackground> ChangePageList
		{
			get { return _changePageList; }
		}

		/// <summary>
		/// Thumbnails are rebuilt once for the whole course after all pages have changed, not once
		/// per page.
		/// </summary>
		/// <summary>
		/// Sets the model to the newest data of this record, as Redo does.
		/// </summary>
		public override void SetChange()
		{
		    Redo();
		}

		public override void Undo()
		{
			foreach (var item in ChangePageList)
			{
				item.Undo();
			}
			if (BuildAllPageThumbnailImage != null && Course != null)
			{
				BuildAllPageThumbnailImage(Course);
			}
		}

		public override void Redo()
		{
			foreach (var item in ChangePageList)
			{
				item.Redo();
			}
			if (BuildAllPageThumbnailImage != null && Course != null)
			{
				BuildAllPageThumbnailImage(Course);
			}
		}

		/// <summary>
		/// Course and the thumbnail callback stay set; only the per-page records are destroyed and
		/// removed.
		/// </summary>
		public override void Destroy()
		{
			foreach (var item in ChangePageList)
			{
				item.Destroy();
			}
			ChangePageList.Clear();
		}
	}
}
