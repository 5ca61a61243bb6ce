/*
 * Builds one shared EditorManager lazily and opens courseware editor windows for a host program.
 * The private constructor prepares the environment once: it loads resources, derives the root path
 * from the assembly location, sets the courseware paths, and creates a hidden per-user folder
 * under Documents on first run. It then initialises subject, IP and codec setup from that root
 * path. CreateEditor copies the caller's user, chapter and subject/grade values into static
 * CoursewareEditorApp state, then does one of three things: brings an existing editor forward,
 * builds a window for a new empty courseware, or opens a saved one from its GUID and edux path.
 * The IUser overload turns the host's user into a UserInfo and forwards to the main overload, and
 * the two getters read back that shared state.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using System.IO;
using System.Security.AccessControl;

using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using TeacherAssistant.CoursewareEditor.Model.ShowUserInfo;

using TeacherAssistant.CoursewareEditor.ViewModel;
using TeacherAssistant.CoursewareEditor.View;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.CommonUtils;

using TeacherAssistant.CoursewareEditor.CommonUtils.Config;
using TeacherAssistant.CoursewareEditor.Model;

using System.Reflection;
using Quanevel.Common.Data.Interface;
using Quanevel.Common.Model;
using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.Editor
{
	/// <summary>
	/// EditorManager  Singleton design pattern
	/// </summary>
	public class EditorManager
	{
		#region Constructor
		/// <summary>
		/// An explicit static constructor, even an empty one, keeps the type from being marked
		/// beforefieldinit, so static fields are initialised only when the type is first used.
		/// </summary>
		static EditorManager() { }

		/// <summary>
		/// Runs only through GetInstances. The root paths must be set before the config and codec
		/// calls below, because each of them reads CoursewareEditorApp.EditorRootPath.
		/// </summary>
		private EditorManager()
		{
			CoursewareEditorApp.LoadResources();

            string strExePath = Assembly.GetExecutingAssembly().Location;
            // Strips the last path segment to leave the folder with its trailing backslash, e.g.
            // "C:\App\Editor.dll" splits to a last part "Editor.dll" and leaves "C:\App\".
            string strRootPath = strExePath.Replace(strExePath.Split('\\')[strExePath.Split('\\').Length - 1], "");

            CoursewareEditorApp.EditorRootPath = strRootPath;

            RootPathConfig.EditorRootPath = strRootPath;
            // Resolves to the Documents folder plus TeacherAssistant\Courseware for the current
            // user.
            RootPathConfig.PreparationBasePath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), @"TeacherAssistant\Courseware");

            string strDirPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "TeacherAssistant");
            // Only a missing folder is set up here; an existing folder keeps its attributes and
            // access rules untouched.
            if (!Directory.Exists(strDirPath))
            {
                Directory.CreateDirectory(strDirPath);
                DirectoryInfo dirInfo = new DirectoryInfo(strDirPath);
                if ((dirInfo.Attributes & FileAttributes.ReadOnly) != 0)
                {
                    dirInfo.Attributes = FileAttributes.Normal;
                }
                DirectorySecurity ds = dirInfo.GetAccessControl();
                // With InheritOnly, this full-control rule for the current Windows account applies
                // to subfolders created later, not to the folder itself.
                ds.AddAccessRule(new FileSystemAccessRule(System.Security.Principal.WindowsIdentity.GetCurrent().Name, FileSystemRights.FullControl, InheritanceFlags.ContainerInherit, PropagationFlags.InheritOnly, AccessControlType.Allow));
                dirInfo.SetAccessControl(ds);
                // SetAttributes replaces the whole attribute value, so the folder ends up with
                // Hidden as its only attribute.
                File.SetAttributes(strDirPath, FileAttributes.Hidden);
            }

            SubjectIDConfig.InitSubjectDictionary(CoursewareEditorApp.EditorRootPath);

            IPConfig.InitIPInfo(CoursewareEditorApp.EditorRootPath);

            KLiteInstall.InstallKLiteCodec(CoursewareEditorApp.EditorRootPath);
		}
		#endregion

		#region get instances
		private static EditorManager instances;
		/// <summary>
		/// Creates the instance on the first call and returns the same object afterwards, so the
		/// constructor's setup runs once.
		/// </summary>
		public static EditorManager GetInstances()
		{
			if (instances == null)
			{
				instances = new EditorManager();
			}
			return instances;
		}
		#endregion



		/// <summary>
		/// Create a editor window
		/// </summary>
		/// <param name="chapterTree">the chapter tree</param>
		/// <param name="selectedChapter">selected chapter</param>
        /// <param name="userInfo">show user's info</param>
		/// <param name="SubjectID">subject id</param>
		/// <param name="GradeID">class ID</param>
		/// <param name="VolumeID">grade id</param>
        /// <param name="editingID">editing ID</param>
		/// <param name="Title">name of courseware</param>
		/// <param name="CoursewareGUID">courseware gid</param>
		/// <param name="EduxPath">path of edux file,if refresh fuccessful, should refresh it the edux path</param>
		/// <param name="CoursewarePath">path of courseware file</param>
		public void CreateEditor(string bookid, List<ChapterModel> chapterTree, ChapterModel selectedChapter, UserInfo userInfo, string SubjectID, string PeriodId, string GradeID,
			string VolumeID, string editingID, string Title, string ThemeId, Action<Courseware, string, bool, bool> SaveAction, Action<bool> ErrorAction, Action<string, Window> TeachingAction,
			string CoursewareGUID = null, string EduxPath = null, string CoursewarePath = null)
		{
			//para
            CoursewareEditorApp.ShowUser = userInfo;
            // userInfo must be non-null, since its UserAccount is read here.
            RootPathConfig.UserAccount = CoursewareEditorApp.ShowUser.UserAccount;

            CoursewareEditorApp.ChapterTree = chapterTree;
            CoursewareEditorApp.SelectedChapter = selectedChapter;
			
			string inSideSubjectID = SubjectIDConfig.GetInSideSubjectID(SubjectID);
			// Falls back to the caller's ID when the mapping yields nothing, e.g. an unmapped "12"
			// stays "12".
			CoursewareEditorApp.SubjectID = string.IsNullOrEmpty(inSideSubjectID) ? SubjectID : inSideSubjectID;

            // The host's own subject and period IDs are kept apart from the mapped internal one.
            CoursewareEditorApp.OutsideSubjectID = SubjectID;
            CoursewareEditorApp.OutsidePeriodId = PeriodId;

            CoursewareEditorApp.GradeID = GradeID;
			CoursewareEditorApp.VolumeID = VolumeID;
			CoursewareEditorApp.EditingID = editingID;

			//if an editor is already open, bring it to the front
			if (CoursewareEditorApp.Editor != null)
			{
				// These static values are overwritten even when a window already exists, so the
				// reused editor sees the latest chapter and IDs. Restoring the state un-minimises
				// the window before it is activated.
				CoursewareEditorApp.Editor.WindowState = WindowState.Normal;
				CoursewareEditorApp.Editor.Activate();
			}
			else
			{
				// No GUID and no edux path means a new courseware. Both present means opening a
				// saved one. Any mix falls to the error log at the end.
				if (string.IsNullOrEmpty(CoursewareGUID) && string.IsNullOrEmpty(EduxPath))
				{
					try
					{
					ChapterModel chapter = CoursewareEditorApp.SelectedChapter;

					// Without a selected chapter no window is created and nothing is reported.
					if (chapter != null)
					{
						// Uses a fixed default name when no title is passed.
						string title = string.IsNullOrEmpty(Title) ? "新建课件" : Title;

						//new a empty courseware
						EditorWindow window = new EditorWindow();
						window.RefreshCourseList = SaveAction;
						window.ErrorEvent = ErrorAction;
						window.TeachingAction = TeachingAction;
						EditorWindowViewModel vm = new EditorWindowViewModel("")
						{
							Course = 
							{ 
								CoursewareName = title, 
								Gridid = GradeID, 
								VersionType = VolumeID, 
                                ThemeId = ThemeId,
								ChapterId = chapter.Id, 
								SubjectID = CoursewareEditorApp.SubjectID, 
								Section = CoursewareEditorApp.Section, 
								Version = CoursewareEditorApp.Version, 
								IsNewCourseware = true, 
								IsMustToUpload = true ,
								Bookid = bookid
							}
						};


						// Each new courseware gets its own folder under the preparation root,
						// named by the CoursewareID of the fresh view model.
						vm.Course.RootPath = RootPathConfig.PreparationRootPath + @"\" + vm.Course.CoursewareID;
						window.DataContext = vm;
						// Called after DataContext is set, so the controls bind to the new view
						// model's course.
						window.SetCoursewareOfControl();

						
						window.NewEduxFilePath = CoursewarePath;

						PagesControl control = window.FindName("Thumbnails") as PagesControl;
						window.Show();
						// The window must be shown before the busy overlay and the page-add call,
						// which work on the live window.
						window.OpenBusyLayer("正在新建课件，请稍候...");

						if (control != null)
						{
							// Adds the first blank page by invoking the command handler directly
							// with null sender and arguments.
							control.AddPage_Executed(null, null);
						}

						//create a temp file
						window.CreateTempEdux();

						window.GetPropertyGrid();
						window.CloseBusyLayer();
					}
					}
					catch (Exception ex)
					{
						// Failures are only logged; ErrorAction is not called, and a window
						// already shown stays open.
						Logger.Log.Error("新建课件", ex);
					}

					
				}
				else if (!string.IsNullOrEmpty(CoursewareGUID) && !string.IsNullOrEmpty(EduxPath))
				{
					//open a old courseware
					
					EditorWindow window = new EditorWindow();
					window.RefreshCourseList = SaveAction;
					window.ErrorEvent = ErrorAction;
					window.TeachingAction = TeachingAction;
					EditorWindowViewModel vm = new EditorWindowViewModel("");

					// EduxFilePath is assigned before Show so the window can load that file when
					// it opens.
					window.EduxFilePath = EduxPath;

					window.NewEduxFilePath = CoursewarePath;

					window.DataContext = vm;

					window.Loaded += (s, e) =>
					{
						vm.Course.Bookid = bookid;
						// Runs after the window has loaded, so these values override whatever the
						// loaded file set. selectedChapter must be non-null by then.
						vm.Course.ChapterId = selectedChapter.Id;
					};
					window.Show();
				}
				else
				{
					// Nothing is opened and the caller gets no callback.
					Logger.Log.Error("Open Courseware: Arg error!");
				}
			}


		}

		/// <summary>
		/// The plug-in's call (TeacherAssistant's create-new and open-old): takes the host's user and
		/// opens the editor through the call above. A new courseware goes without GUID and edux path.
		/// </summary>
		public void CreateEditor(string bookid, List<ChapterModel> chapterTree, ChapterModel selectedChapter, IUser user, List<AuthorisedModel> authorisedModelList,
			string SubjectID, string PeriodId, string GradeID, string VolumeID, string editingID, string Title, string ThemeId,
			Action<Courseware, string, bool, bool> SaveAction, Action<bool> ErrorAction, Action<string, Window> TeachingAction,
			string CoursewareVersion, string CoursewareGUID, string EduxPath, string CoursewarePath, bool isNew, object xueyouCoursePack = null, object openSubItem = null)
		{
			// Records the host user's ID in CommonData for code that reads it from there.
			CommonData.User = new EditorUser { UserId = user.UserId };
			CoursewareEditorApp.OutUser = user;
			// The host's UserName fills both UserName and UserAccount, and RealName becomes the
			// display account.
			UserInfo userInfo = new UserInfo { UserID = user.UserId, UserName = user.UserName, UserAccount = user.UserName, ShowAccount = user.RealName, UserSessionId = user.USessionId };
			userInfo.Platform.PlatformID = user.PlatformCode;
			userInfo.Platform.LoginPlatformID = user.LoginPlatformCode;
			// When isNew is true, GUID and edux path are passed as null, which selects the
			// new-courseware branch.
			CreateEditor(bookid, chapterTree, selectedChapter, userInfo, SubjectID, PeriodId, GradeID, VolumeID, editingID, Title, ThemeId, SaveAction, ErrorAction, TeachingAction,
				isNew ? null : CoursewareGUID, isNew ? null : EduxPath, CoursewarePath);
		}

		/// <summary>
		/// get the editing id
		/// </summary>
		/// <returns>the current editing id</returns>
		public string GetEditingID()
		{
			return CoursewareEditorApp.EditingID;
		}

		/// <summary>
		/// the open editor window, null when none is open
		/// </summary>
		public Window GetEditingWin()
		{
			// Reads the same static Editor field that CreateEditor checks when deciding whether to
			// reuse a window.
			return CoursewareEditorApp.Editor;
		}

	}
}
