/*
 * Records one page's background change as one of three kinds: a custom color brush, a custom image
 * path, or the theme default. The constructor captures the old kind from the page at once, so it
 * must be built before the page is changed. The caller sets the new kind and values later. Undo
 * and Redo both go through ChangeCurrentPageBackground, which sets IsChangedBackground and applies
 * the stored brush, path or theme reset.
 */
using System;
using TeacherAssistant.CoursewareEditor.Model;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.PageManager;
using System.Windows;

namespace TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList
{
    public class ChangePageBackground : ActionModelBase
    {
	
		/// <summary>
		/// Used only in the Theme case, where the page returns to its theme default. If it is null,
		/// only the flag is cleared.
		/// </summary>
		public Action<CoursePage> ResetBackgroundMethod;
		public ChangePageBackground(CoursePage page)
		{
			this.CurrentPage = page;
			GetOldPageBackgroundType();
		}

		/// <summary>
		/// Example: Undo with old type Theme clears IsChangedBackground and calls
		/// ResetBackgroundMethod. A Color case assigns the stored brush straight to the canvas.
		/// </summary>
		private void ChangeCurrentPageBackground(ChangePageType type, Brush color, string imagePath)
		{
			if (this.CurrentPage == null)
			{
				return;
			}
			switch (type)
			{
				case ChangePageType.Color:
					this.CurrentPage.IsChangedBackground = true;
					this.CurrentPage.DesingerCanvas.Background = color;
					break;
				case ChangePageType.Image:
					this.CurrentPage.IsChangedBackground = true;
					// A null or empty path still sets the flag but keeps the page's current image
					// path.
					if (!string.IsNullOrEmpty(imagePath))
					{
						this.CurrentPage.BackgroundImagePath = imagePath;
					}
					break;
				case ChangePageType.Theme:
					this.CurrentPage.IsChangedBackground = false;
					if (ResetBackgroundMethod != null)
					{
						ResetBackgroundMethod(this.CurrentPage);
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// A page without IsChangedBackground is recorded as Theme, with no brush or path. A
		/// changed page is recorded as Image when its canvas shows an ImageBrush, and as Color
		/// otherwise.
		/// </summary>
		public void GetOldPageBackgroundType()
		{
			if (this.CurrentPage != null)
			{
				if (this.CurrentPage.IsChangedBackground)
				{

					if (this.CurrentPage.DesingerCanvas.Background is ImageBrush)
					{
						OldBackgroundType = ChangePageType.Image;
						OldImagePath = this.CurrentPage.BackgroundImagePath;
					}
					else
					{
						OldBackgroundType = ChangePageType.Color;
						OldBrush = this.CurrentPage.DesingerCanvas.Background;
					}
				}
				else
				{
					OldBackgroundType = ChangePageType.Theme;
				}
			}
		}

		private CoursePage _currentPage;

		public CoursePage CurrentPage
		{
			get { return _currentPage; }
			set { _currentPage = value; }
		}

		private Brush _oldBrush;

		public Brush OldBrush
		{
			get { return _oldBrush; }
			set { _oldBrush = value; }
		}

		private string _oldImagePath;

		public string OldImagePath
		{
			get { return _oldImagePath; }
			set { _oldImagePath = value; }
		}

		private ChangePageType _oldBackgroundType;

		public ChangePageType OldBackgroundType
		{
			get { return _oldBackgroundType; }
			set { _oldBackgroundType = value; }
		}

		private Brush _newBrush;

		public Brush NewBrush
		{
			get { return _newBrush; }
			set { _newBrush = value; }
		}

		private string _newImagePath;

		public string NewImagePath
		{
			get { return _newImagePath; }
			set { _newImagePath = value; }
		}
		private ChangePageType _newBackgroundType;

		public ChangePageType NewBackgroundType
		{
			get { return _newBackgroundType; }
			set { _newBackgroundType = value; }
		}

		/// <summary>
		/// Sets the model to the newest data of this record, as Redo does.
		/// </summary>
		public override void SetChange()
		{
		    Redo();
		}

		public override void Undo()
		{
			ChangeCurrentPageBackground(this.OldBackgroundType, this.OldBrush, this.OldImagePath);
		}

		public override void Redo()
		{
			ChangeCurrentPageBackground(this.NewBackgroundType, this.NewBrush, this.NewImagePath);
		}

		/// <summary>
		/// With the page nulled, later Undo or Redo calls return at once.
		/// </summary>
		public override void Destroy()
		{
			this.CurrentPage = null;
			ResetBackgroundMethod = null;
		}
    }
}
