/*
 * Compares a courseware zip package with another copy's manifest by MD5 and fills two lists of
 * relative paths: files to transport and files to delete. For the download direction,
 * PrepareSyncFromServer unzips the local package into a new temp folder, MatchFromServer fills the
 * lists, GetDownloadInfoFile writes the transport list to a file, and UpdateCourseware applies a
 * received diff package and rezips the folder. For the upload direction, the five-argument
 * constructor and MatchWithServer unzip the package, download the server manifest and match them,
 * and GetUploadPackage then zips the changed files together with a delete list. The lists and the
 * temp directory fields are shared state, so a Prepare step must run before matching, and matching
 * must run before packaging or updating.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Net;
using System.Xml;
using Quanevel.Common.Data.Interface;
using Quanevel.Common.Utility;
using TeacherAssistant.Models.Beike;

namespace TeacherAssistant.Modules.Beike {
	/// <summary>
	/// 课件同步工作者
	/// </summary>
	public class CoursewareSyncWorker {
		#region 字段
		/// <summary>
		/// Set by the Prepare methods to the unzipped courseware root, which is MainTempDirectory
		/// plus the package's top folder name, or to null when unzipping fails.
		/// </summary>
		private string _coursewareTempDirectory;
		private string _mainTempDirectory;
		/// <summary>
		/// Both lists hold paths relative to the courseware root, in manifest-key form such as
		/// Pages\page_3.xml, plus the thumbnail paths that CheckoutDiffs adds.
		/// </summary>
		private List<String> _fileToDelete;
		private List<String> _fileToTransport;
		#endregion
		#region 属性
		// 课件同步工作者的状态
		public SyncWorkerState State { get; set; }
		/// <summary>
		/// 课件包压缩时加密所用的密码
		/// </summary>
		static private string ZipPassword {
			get { return "ZIP_PASSWORD_PLACEHOLDER"; }
		}
		/// <summary>
		/// 下载差异包时保存的差异文件清单文件名
		/// </summary>
		static public string DownloadFilesManifest {
			get { return "mod_files.dat"; }
		}
		/// <summary>
		/// 上传差异包时保存的删除文件清单文件名
		/// </summary>
		static public string DelFilesManifest {
			get { return "del_files.dat"; }
		}
		/// <summary>
		/// 上传差异包的保存目录名
		/// </summary>
		static public string UploadDir {
			get { return "updates-from-client"; }
		}
		/// <summary>
		/// 课件目录的完整路径
		/// </summary>
		public string CoursewareTempDirectory {
			get { return _coursewareTempDirectory; }
		}
		/// <summary>
		/// 主目录完整路径
		/// </summary>
		public string MainTempDirectory {
			get { return _mainTempDirectory; }
		}
		/// <summary>
		/// 从服务器端同步时, 需要从本地删除的文件清单, 文件路径是相对路径
		/// </summary>
		public List<String> FilesToDelete {
			get { return _fileToDelete; }
			// The Prepare methods and CheckoutDiffs call Clear and Add on whatever list is set
			// here, so it must not be null when they run.
			set { _fileToDelete = value; }
		}
		/// <summary>
		/// 从服务器端同步时, 需要从服务器端拷贝到客户端的文件清单, 文件路径是相对路径
		/// </summary>
		public List<String> FilesToTransport {
			get { return _fileToTransport; }
			set { _fileToTransport = value; }
		}
		/// <summary>
		/// 课件名称标识
		/// </summary>
		public string EduxNameWithoutExt { get; private set; }
		#endregion
		#region 构造函数
		public CoursewareSyncWorker() {
			// With this constructor LocalCoursewareFullName stays null, so MatchWithServer returns
			// false at once because nothing is unzipped.
			FilesToDelete = new List<string>();
			FilesToTransport = new List<string>();
		}
		/// <summary>
		/// 向服务器端同步(MatchWithServer)所用的工作者
		/// </summary>
		/// <param name="user">当前用户(会话)</param>
		/// <param name="res">服务器上的课件</param>
		/// <param name="localCoursewareFullName">本地课件压缩包的完整路径</param>
		/// <param name="tempFileName">服务器端的临时文件名</param>
		/// <param name="remoteManifestFile">服务器课件manifest的保存路径, null : 保存在主目录中</param>
		public CoursewareSyncWorker(IUser user, Courseware res, string localCoursewareFullName, string tempFileName, string remoteManifestFile) : this() {
			// The constructor chains to this(), so both lists exist before these properties are
			// stored.
			User = user;
			Res = res;
			LocalCoursewareFullName = localCoursewareFullName;
			TempFileName = tempFileName;
			RemoteManifestFile = remoteManifestFile;
		}
		#endregion
		#region 向服务器端同步
		public IUser User { get; private set; }
		public Courseware Res { get; private set; }
		public string LocalCoursewareFullName { get; private set; }
		public string TempFileName { get; private set; }
		public string RemoteManifestFile { get; private set; }
		/// <summary>
		/// 从服务器(manifestUrl)取得课件Res的manifest文件, 同本地课件比对, 统计出要上传的差异
		/// (之后由GetUploadPackage打包)
		/// </summary>
		/// <param name="manifestUrl">取课件manifest文件的地址</param>
		/// <returns>true : 成功, false : 请求或比对失败</returns>
		public bool MatchWithServer(string manifestUrl) {
			// Unzips into a fresh SyncFromClient temp folder and clears both lists; a failed unzip
			// leaves CoursewareTempDirectory null, which the next line checks.
			PrepareSyncFromClient(LocalCoursewareFullName);
			if (CoursewareTempDirectory == null) return false;
			// Without an explicit path, the downloaded manifest is saved in the new main temp
			// directory, beside the unzipped courseware folder.
			string manifestFile = RemoteManifestFile ?? Path.Combine(MainTempDirectory, "server-edux-new.manifest");
			try {
				// The request names the courseware by Res.ResId and passes the user's session id
				// and platform code as query parameters.
				string url = string.Format("{0}?fId={1}&userSessionId={2}&platformCode={3}", manifestUrl, Res.ResId, User.USessionId, User.PlatformCode);
				using (WebClient client = new WebClient()) {
					client.DownloadFile(url, manifestFile);
				}
			}
			catch (Exception e) {
				// Any download failure, including a null User or Res, is logged and returned as
				// false instead of being thrown.
				Logger.Log.Error("取服务器课件manifest失败", e);
				return false;
			}
			// The result of the comparison against the manifest just saved becomes this method's
			// result.
			return MatchFromClient(manifestFile);
		}
		#endregion
		#region 从服务器端同步所使用的成员
		/// <summary>
		/// 同服务务器端进行课件同步前的准备工作,
		/// 包括创建临时工作目录, 解压课件压缩包
		/// </summary>
		/// <param name="localCoursewareFullName">本地课件压缩包的完整路径</param>
		public void PrepareSyncFromServer(string localCoursewareFullName) {
			// 准备好课件临时工作目录
			_mainTempDirectory = System.IO.Path.Combine(
									System.IO.Path.GetTempPath(),
									string.Format("CoursewareSyncWorker_SyncFromServer_{0}_{1}", DateTime.Now.ToString("yyyyMMddHHmmss"), Guid.NewGuid().ToString("N")));
			// The folder name carries a timestamp and a unique part, so each sync (two in the same
			// second too) works in a new directory. Close relies on this and deletes nothing.
			_coursewareTempDirectory = UnzipCoursewarePackage(localCoursewareFullName, this.MainTempDirectory);

			// 清空上一次可能残留的数据
			FilesToDelete.Clear();
			// Clearing matters because CheckoutDiffs only appends, so a second sync on the same
			// worker would otherwise carry over the first run's paths.
			FilesToTransport.Clear();
		}
		/// <summary>
		/// 同服务器端进行课件比对, 统计出本地课件到服务器端缺少(或有变更)的文件清单,
		/// 以及服务器端也没有但本地却有的文件清单
		/// </summary>
		/// <param name="remoteManifestFile">服务器上对应课件的manifest文件的全路径</param>
		/// <returns>true : 成功, false : 失败</returns>
		public bool MatchFromServer(string remoteManifestFile) {
			// The server manifest is the new side and the unzipped local manifest the old side:
			// files that changed or exist only on the server go to FilesToTransport, and files
			// that exist only locally go to FilesToDelete.
			string localManifestFile = Path.Combine(CoursewareTempDirectory, "imsmanifest.xml.manifest");
			return CheckoutDiffs(remoteManifestFile, localManifestFile);
		}
		/// <summary>
		/// 是否需要从服务器端下载增量差异包, 如果需要下载, 将生成一个
		/// 保存有差异文件清单列表的文件: mod_files.dat, 此文件保存的
		/// 是差异文件清单在课件目录中的相对路径
		/// </summary>
		/// <returns>
		/// 1. null : 操作失败;
		///    ""   : 不需要下载
		///    文件 : 要下载的文件
		/// </returns>
		public string GetDownloadInfoFile() {
			// There are three outcomes: null when writing fails, an empty string when nothing
			// needs transporting, or otherwise the path of mod_files.dat in MainTempDirectory.
			string modFiles = null;
			try {
				// 生成"mod_files.dat"文件, 以保存要下载的文件
				if (FilesToTransport != null && FilesToTransport.Count > 0) {
					modFiles = Path.Combine(MainTempDirectory, CoursewareSyncWorker.DownloadFilesManifest);
					if (File.Exists(modFiles))	File.Delete(modFiles);
					// Writes one relative path per line in GBK; if that encoding cannot be
					// obtained, the exception is caught below and the method returns null.
					File.WriteAllLines(modFiles, FilesToTransport.ToArray(), Encoding.GetEncoding("GBK"));
				}
				else {
					modFiles = "";
				}
			}
			catch (Exception e) {
				modFiles = null;
				Logger.Log.Error(e);
			}
			return modFiles;
		}
		/// <summary>
		/// 将从服务器上传过来的课件差异文件包更新到客户端的课件文件中
		/// </summary>
		/// <param name="updPackage">课件差异文件包的全路径名称</param>
		/// <returns>null : 失败, 否则: 更新后课件压缩包的完整路径</returns>
		public string UpdateCourseware(string updPackage) {
			// Stays null on any failure, because every exception in this method is caught and
			// logged.
			string newZipedFile = null;
			try {
				// 1. 删除本地可能存在的那些不需要使用的文件
				// 2. 将新的文件从差异包中复制到本地课件的文件中
				// 3. 用新文件更新本地课件压缩包
				string fileName;
				string fileFullName;
				// Deletions run even when updPackage is empty, so a sync that only removes files
				// still produces a rezipped package.
				if (!IsEmpty(FilesToDelete)) {
					foreach (string s in FilesToDelete) {
						fileName = s;
						fileFullName = System.IO.Path.Combine(CoursewareTempDirectory, fileName);
						// An entry that resolves outside the courseware folder is skipped: with
						// root C:\T\M\C, the entry ..\x resolves to C:\T\M\x, which does not start
						// with C:\T\M\C\.
						if (!IsInsideDirectory(CoursewareTempDirectory, fileFullName)) continue;
						if (File.Exists(fileFullName))	File.Delete(fileFullName);
					}
				}
				if (!string.IsNullOrEmpty(updPackage)) {
					// 1.
					string unzipDir = System.IO.Path.Combine(MainTempDirectory, string.Format("updates-from-server-{0}", DateTime.Now.ToString("yyyyMMdd-HHmmss")));
					Ziplib.UnZip(updPackage, unzipDir, null, false);

					DirectoryInfo di = new DirectoryInfo(unzipDir);
					// The diff package must hold a top folder, and the first subdirectory returned
					// is taken as its root; an archive with no folders throws
					// IndexOutOfRangeException here, which is caught so the method returns null.
					string downloadEduxTempFilesDir = di.GetDirectories()[0].FullName;

					// 2.
					if (!IsEmpty(FilesToTransport)) {
						foreach (string s in FilesToTransport) {
							fileName = s;
							string fileFrom = Path.Combine(downloadEduxTempFilesDir, fileName);
							string fileTo = Path.Combine(CoursewareTempDirectory, fileName);
							// Both paths are checked, so an entry with .. segments can neither
							// read outside the extracted package nor write outside the courseware
							// folder.
							if (!IsInsideDirectory(downloadEduxTempFilesDir, fileFrom) || !IsInsideDirectory(CoursewareTempDirectory, fileTo)) continue;
							// A listed file that is missing from the package is skipped, and the
							// local copy stays as it was.
							if (File.Exists(fileFrom)) {
								// A new file may lie in a folder the local courseware lacks.
								Directory.CreateDirectory(Path.GetDirectoryName(fileTo));
								File.Copy(fileFrom, fileTo, true);
							}
						}
					}
				}

				// 3.
				string newFileName = Path.Combine(MainTempDirectory, string.Format("{0}.edux", CoursewareTempDirectory.Substring(MainTempDirectory.Length + 1)));
				// The folder is rezipped with the same password UnzipCoursewarePackage uses, so
				// the result can be opened again by this class.
				if (Ziplib.ZipFileDictory(CoursewareTempDirectory, newFileName, ZipPassword)) {
					newZipedFile = newFileName;
				}
				else {
					// This exception is caught just below, so a failed rezip also makes the method
					// return null.
					throw new Exception(string.Format("压缩更新后的课件包时出错:CoursewareTempDirectory={0},newZipedFile={1}", CoursewareTempDirectory, newFileName));
				}
			}
			catch (System.Exception e) {
				newZipedFile = null;
				Logger.Log.Error(e);
			}
			return newZipedFile;
		}
		#endregion
		#region 向服务端上传时需要的成员
		/// <summary>
		/// 同客户端进行同服务务器端进行课件同步前的准备工作,
		/// 包括创建临时工作目录, 解压课件压缩包
		/// </summary>
		/// <param name="localCoursewareFullName">服务器端课件压缩包的完整路径</param>
		public void PrepareSyncFromClient(string localCoursewareFullName) {
			// 准备好课件临时工作目录
			_mainTempDirectory = Path.Combine(Path.GetTempPath(),
												 string.Format("CoursewareSyncWorker_SyncFromClient_{0}_{1}", DateTime.Now.ToString("yyyyMMddHHmmss"), Guid.NewGuid().ToString("N")));
			// Follows the same steps as PrepareSyncFromServer except for the folder prefix; here
			// the package is the copy whose content is compared for upload.
			_coursewareTempDirectory = UnzipCoursewarePackage(localCoursewareFullName, this.MainTempDirectory);

			// 清空上一次可能残留的数据
			FilesToTransport.Clear();
			FilesToDelete.Clear();
		}
		/// <summary>
		/// 同客户端进行课件比对, 统计出客户端的课件到服务器端缺少(或有变更)的文件清单
		/// </summary>
		/// <param name="remoteManifestFile">课件清单文件的全路径</param>
		/// <returns>true : 成功, false : 失败</returns>
		public bool MatchFromClient(string remoteManifestFile) {
			string servertManifestFile = Path.Combine(CoursewareTempDirectory, "imsmanifest.xml.manifest");
			// The unzipped package's manifest is the new side and the given manifest the old side,
			// so FilesToTransport gets files that changed or exist only in the package, and
			// FilesToDelete gets files present only in the given manifest.
			return CheckoutDiffs(servertManifestFile, remoteManifestFile);
		}
		/// <summary>
		/// 将增量差异文件打包保存到主目录(_mainTempDirectory)中的updates-from-client目录中,
		/// 打包后的文件以课件文件名(不包括.edux扩展名)命名.
		/// </summary>
		/// <returns>null : 失败, 否则: 增量差异包的完整文件路径</returns>
		public string GetUploadPackage() {
			// When there is no difference at all, nothing is created and the method returns null.
			if (IsEmpty(FilesToTransport) && IsEmpty(FilesToDelete)) return null;
			string diffPackage = null;
			try {
				// 1. 将增量差异文件的清单文件拷贝到主目录(_mainTempDirectory)中的updates-from-client目录中
				string uploadWorkTempDir = Path.Combine(MainTempDirectory, UploadDir, EduxNameWithoutExt);
				string uploadDir = Path.Combine(MainTempDirectory, UploadDir);
				// Deleting first removes the files copied by an earlier call on the same worker,
				// so the package holds only the current list.
				if (Directory.Exists(uploadWorkTempDir))	Directory.Delete(uploadWorkTempDir, true);
				Directory.CreateDirectory(uploadWorkTempDir);
				string fromFileName, toFileName, dirName;
				if (!IsEmpty(FilesToTransport)) {
					foreach (string relativeFileName in FilesToTransport) {
						fromFileName = Path.Combine(CoursewareTempDirectory, relativeFileName);
						toFileName = Path.Combine(uploadWorkTempDir, relativeFileName);
						if (!IsInsideDirectory(CoursewareTempDirectory, fromFileName) || !IsInsideDirectory(uploadWorkTempDir, toFileName)) continue;
						dirName = Path.GetDirectoryName(toFileName);
						// Relative paths may include subfolders such as Pages, and the folder must
						// exist before File.Copy runs.
						if (!Directory.Exists(dirName)) Directory.CreateDirectory(dirName);
						// Paths such as the thumbnails that CheckoutDiffs adds are copied only if
						// they exist; missing ones are skipped without error.
						if (File.Exists(fromFileName)) {
							File.Copy(fromFileName, toFileName, true);
						}
					}
				}
				// 2. 生成一个删除清单文件, 将需要删除的文件保存到主目录(_mainTempDirectory)中的updates-from-client目录中
				if (!IsEmpty(FilesToDelete)) {
					string delManifestFileName = Path.Combine(uploadDir, DelFilesManifest);
					// Uses the same format as mod_files.dat: one relative path per line, encoded
					// in GBK.
					File.WriteAllLines(delManifestFileName, FilesToDelete.ToArray(), Encoding.GetEncoding("GBK"));
				}
				// 3. 将一个文件夹中的所有修改文件打包为一个压缩文件,并保存到主目录(_mainTempDirectory)中
				// 	名为"updates-from-client.dat"的文件中
				diffPackage = Path.Combine(MainTempDirectory, UploadDir + ".dat");
				// The two-argument overload is used here and passes no password, unlike the
				// courseware rezip in UpdateCourseware.
				if (!Ziplib.ZipFileDictory(uploadDir, diffPackage)) {
					throw new System.Exception("向上同步压缩差异包失败");
				}
			}
			catch (Exception e) {
				diffPackage = null;
				Logger.Log.Error(e);
			}
			return diffPackage;
		}
		#endregion
		#region 以下成员为成功完成同步后的收尾工作
		/// <summary>
		/// 成功完成同步后, 关闭临时工作目录
		/// </summary>
		public void Close() {
			// 现在不删, 工作目录名称在每次工作后都不同
		}
		#endregion
		#region 目录复制
		/// <summary>
		/// 将源目录中的所有文件和子目录递归复制到目标目录中
		/// </summary>
		/// <param name="sourcedir">源目录</param>
		/// <param name="destdir">目标目录</param>
		public void CopyDiretory(string sourcedir, string destdir) {
			// Files at each level are copied first, overwriting any existing ones, and then each
			// subfolder is handled by recursion.
			if (!Directory.Exists(destdir)) {
				Directory.CreateDirectory(destdir);
			}
			foreach (string sourceFile in Directory.GetFiles(sourcedir)) {
				string destFile = Path.Combine(destdir, Path.GetFileName(sourceFile));
				File.Copy(sourceFile, destFile, true);
			}
			foreach (string sourceSubDir in Directory.GetDirectories(sourcedir)) {
				// The subfolder name comes from removing the source path and backslashes: with
				// sourcedir C:\a and subfolder C:\a\img, the first Replace leaves \img and the
				// second leaves img.
				string destSubDir = Path.Combine(destdir, sourceSubDir.Replace(sourcedir, "").Replace("\\", ""));
				CopyDiretory(sourceSubDir, destSubDir);
			}
		}
		#endregion
		#region 内部成员
		/// <summary>
		/// 将课件压缩包解压到临时工作目录中
		/// </summary>
		/// <param name="coursewarePackFile">课件包的全路径名</param>
		/// <returns>null : 失败, 否则 : 课件根目录的全路径</returns>
		private string UnzipCoursewarePackage(string coursewarePackFile, string targetDir=null) {
			// A null or empty path returns null, which MatchWithServer treats as failure through
			// the null CoursewareTempDirectory.
			if (string.IsNullOrEmpty(coursewarePackFile)) return null;

			string unziped = null;
			try {
				// 1. 获得课件文件名, 做为课件标识(ID)
				EduxNameWithoutExt = GetZipedFileTopFolderName(coursewarePackFile, ZipPassword);
				// 2. 创建需要的目录
				string coursewareTempDirectory = string.IsNullOrEmpty(targetDir)?
													Path.GetDirectoryName(coursewarePackFile)
													:
													targetDir;
				// The courseware root is taken to be the top folder of the archive's first entry;
				// if that lookup returned null, Path.Combine throws ArgumentNullException, which
				// is caught and makes the result null.
				string newFilePath = Path.Combine(coursewareTempDirectory, EduxNameWithoutExt);
				// 3. 解压课件到指定位置
				Quanevel.Common.Utility.Ziplib.UnZip(coursewarePackFile, coursewareTempDirectory, ZipPassword, false);
				unziped = newFilePath;
			}
			catch (Exception e) {
				unziped = null;
				Logger.Log.Error("课件同步解压课件时发生异常", e);
			}
			return unziped;
		}
		/// <summary>
		/// 获取压缩文件的文件夹名
		/// </summary>
		/// <param name="zipedFile">压缩文件的全路径名</param>
		/// <returns></returns>
		private string GetZipedFileTopFolderName(string zipedFile, string password = null) {
			string zipedFileTopFolderName = null;
			try {
				// A missing file becomes a logged exception and a null result.
				if (!File.Exists(zipedFile)) {
					throw new Exception(string.Format("文件{0}不存在!", zipedFile));
				}
				using (FileStream fs = new FileStream(zipedFile, FileMode.Open)) {
					using (ZipInputStream zs = new ZipInputStream(fs)) {
						// 设置压缩密码
						zs.Password = password;
						// 获取zip包中的第一个文件
						ZipEntry ze = zs.GetNextEntry(); // 获取第一个压缩的文件
						if (ze != null) {
							// Backslashes are normalized first, so Lesson1\Pages\p.xml gives
							// Lesson1; an entry with no separator, or one that starts with a
							// separator (pos 0), is returned whole.
							zipedFileTopFolderName = ze.Name.Replace('\\', '/');
							int pos = zipedFileTopFolderName.IndexOf('/');
							if (pos > 0) {
								zipedFileTopFolderName = zipedFileTopFolderName.Substring(0, pos);
							}
						}
					}
				}
			}
			catch (System.Exception e) {
				zipedFileTopFolderName = null;
				Logger.Log.Error(e);
			}
			return zipedFileTopFolderName;
		}
		/// <summary>
		/// 计算本地课件和服务器课件的差异, 并统计出缺少的文件和需要更新的文件清单
		/// </summary>
		/// <param name="newManifestFile">课件manifest文件的路径</param>
		/// <returns>差异统计是否成功</returns>
		private bool CheckoutDiffs(string newManifestFile, string oldManifestFile) {
			// If either manifest fails to parse, the method returns false and leaves the lists
			// unchanged.
			bool validate = true;
			try {
				Dictionary<string, FileSyncInfoItem> newMd5 = GetMd5FromManifest(newManifestFile);
				Dictionary<string, FileSyncInfoItem> oldMd5 = GetMd5FromManifest(oldManifestFile);

				if (newMd5 == null || oldMd5 == null) {
					validate = false;
				}
				else {
					// 1. 统计新课件中本地课件有变化而需要更新的文件
					//    和本地课件中已经删除而需要在本地课件中删除的文件
					foreach (KeyValuePair<string, FileSyncInfoItem> kvp in oldMd5) {
						if (newMd5.ContainsKey(kvp.Key)) {
							// Equals compares only the Md5 values, so a file counts as changed
							// whenever its hash text differs.
							if (!newMd5[kvp.Key].Equals(kvp.Value)) {
								FilesToTransport.Add(kvp.Key);
								// Type 0 marks a page entry (Pages\<identifier>.xml), and its
								// thumbnails are added to the same list as the page.
								if (kvp.Value.Type == 0) GetThumbnailsChanges(kvp.Value.NameWithoutExt, 0);
							}
						}
						else {
							FilesToDelete.Add(kvp.Key);
							if (kvp.Value.Type == 0) GetThumbnailsChanges(kvp.Value.NameWithoutExt, 1);
						}
					}
					// 2. 统计新课件中本地没有而需要添加的文件和文件夹
					foreach (KeyValuePair<string, FileSyncInfoItem> kvp in newMd5) {
						if (!oldMd5.ContainsKey(kvp.Key)) {
							FilesToTransport.Add(kvp.Key);
							if (kvp.Value.Type == 0) GetThumbnailsChanges(kvp.Value.NameWithoutExt, 0);
						}
					}
					// 3. 如果课件发生变更, 需要更新课件, 则需要对manifest文件进行更新
					if (FilesToTransport.Count > 0 || FilesToDelete.Count > 0) {
						// The manifest itself is added last, and only when something changed, so
						// it travels with the files it describes.
						FilesToTransport.Add("imsmanifest.xml.manifest");
					}
				}
			}
			catch (System.Exception e) {
				// On failure both lists are emptied, so a partial comparison is never packaged;
				// exceptions from GetThumbnailsChanges also end up here.
				FilesToDelete.Clear();
				FilesToTransport.Clear();
				validate = false;
				Quanevel.Common.Utility.Logger.Log.Error(e);
			}
			return validate;
		}
		/// <summary>
		/// 获取新课件中缩略图文件的差异情况
		/// </summary>
		/// <param name="pageName">新旧课件manifest文件中都存在的课件页面名称</param>
		/// <param name="opType">0 : 更新或新增, 1 : 删除</param>
		private void GetThumbnailsChanges(string pageName, uint opType) {
			// CheckoutDiffs passes only 0 or 1; any other opType throws.
			if (string.IsNullOrEmpty(pageName)) return;

			List<string> thumbnails = null;
			switch (opType) {
				case 0: // 更新或新增
					thumbnails = FilesToTransport;
					break;
				case 1: // 删除
					thumbnails = FilesToDelete;
					break;
				default:
					thumbnails = null;
					break;
			}
			if (thumbnails == null) {
				throw new Exception(string.Format("在课件同步获取缩略图时发生异常, pageName={0}, opType={1}", pageName, opType));
			}
			// 在服务线上课件中页面缩略图的路径
			thumbnails.Add(Path.Combine("Thumbnails", pageName + ".png"));
			thumbnails.Add(Path.Combine("ShowInServerThumbnails", pageName + "_12090.png"));
			thumbnails.Add(Path.Combine("ShowInServerThumbnails", pageName + "_160120.png"));
			thumbnails.Add(Path.Combine("ShowInServerThumbnails", pageName + "_320240.png"));
			// 在客户端课件中页面缩略图的路径
			string pageID = pageName.Substring(pageName.IndexOf("page_") + "page_".Length);
			thumbnails.Add(Path.Combine("ReserveThumbnail", "ReservePage_" + pageID + ".png"));
		}
		/// <summary>
		/// 检查列表是不是空
		/// </summary>
		/// <param name="c">要检查的列表</param>
		/// <returns>true : 空, false : 非空</returns>
		private bool IsEmpty(List<string> c) {
			// A null list counts as empty, just like a list with no items.
			return ( null == c || !(c.Count > 0) );
		}
		/// <summary>
		/// 检查文件路径是否位于指定目录之内
		/// </summary>
		/// <param name="baseDir">目录</param>
		/// <param name="fullName">文件路径</param>
		/// <returns>true : 在目录内, false : 不在目录内</returns>
		private static bool IsInsideDirectory(string baseDir, string fullName) {
			// Appending one separator after trimming makes C:\T\Main accept C:\T\Main\x but reject
			// the sibling C:\T\Main2\x; GetFullPath resolves .. segments before the
			// case-insensitive prefix test.
			string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath(fullName).StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}
		/// <summary>
		/// 从课件的manifest文件中获取文件和它对应的MD5值, 文件名的路径是相对课件文件的路径
		/// </summary>
		/// <param name="manifestFile">课件manifest文件的可用路径</param>
		/// <returns>null : 失败; 否则 : 拥有文件和MD5的结果集</returns>
		private Dictionary<string, FileSyncInfoItem> GetMd5FromManifest(string manifestFile) {
			// Keys are relative paths, and each value holds the MD5 and a type: 0 for nodes
			// directly under resources, 1 for their children.
			Dictionary<string, FileSyncInfoItem> retMd5 = new Dictionary<string, FileSyncInfoItem>();
			try {
				// 读取需要的信息
				XmlDocument xDoc = new XmlDocument();
				XmlReaderSettings settings = new XmlReaderSettings();
				// Comment nodes would otherwise be walked as children below, and since they have
				// no attributes they would fail the whole manifest.
				settings.IgnoreComments = true;
				// The reader is closed at once: the manifest is replaced later in the same sync.
				using (XmlReader reader = XmlReader.Create(manifestFile, settings)) {
					xDoc.Load(reader);
				}
				// 1. 处理页面
				XmlNode reNode = xDoc.GetElementsByTagName("resources")[0];
				if (reNode == null) throw new Exception("未能读取到imsmanifest.xml.manifest中的resources结点");
				// 1. 统计课件目录
				foreach (XmlNode n in reNode.ChildNodes) {
					// A failure in any page or resource node makes the whole manifest unusable,
					// and the method returns null.
					if (!GetManifestItemMd5(0, n, retMd5)) {
						retMd5.Clear();
						retMd5 = null;
						break;
					}
					// 2. 统计课件目录下的资源
					XmlNodeList childNodes = n.ChildNodes;
					// A page node with no children adds only its own entry.
					if (childNodes == null || childNodes.Count <= 0) continue;
					foreach (XmlNode childNode in childNodes) {
						if (!GetManifestItemMd5(1, childNode, retMd5)) {
							retMd5.Clear();
							retMd5 = null;
							break;
						}
					}
				}
			}
			catch (System.Exception e) {
				retMd5 = null;
				Quanevel.Common.Utility.Logger.Log.Error(e);
			}
			return retMd5;
		}
		/// <summary>
		/// 获取资源结点的RESID, 并以资源路径为键保存到容器中
		/// </summary>
		/// <param name="node">包含manifest中属性描述的结点</param>
		/// <param name="container">保存了路径和MD5键值对的集合</param>
		private void GetResourceItemResID(XmlNode node, Dictionary<string, FileSyncInfoItem> container) {
			string resType = node.Attributes["herf"].Value.Replace("\\index.html", "");
			string md5 = node.Attributes["RESID"].Value;
			if (!container.ContainsKey(resType)) {
				container.Add(resType, new FileSyncInfoItem() { Name = resType, Md5 = md5, Type = 1 });
			}
		}
		/// <summary>
		/// 从课件manifest文件中获取文件和它对应的MD5值, 文件名的路径是相对课件文件的路径, 并保存到容器中
		/// </summary>
		/// <param name="type">要获取的文件(页面和资源的XML声明不同)</param>
		/// <param name="node">包含manifest中属性描述的结点</param>
		/// <param name="container">保存了路径和MD5键值对的集合</param>
		/// <returns>是否提取成功</returns>
		private bool GetManifestItemMd5(
											int type,
											XmlNode node,
											Dictionary<string, FileSyncInfoItem> container) {
			bool valid = false;
			try {
				XmlAttribute mdAttr = null;
				mdAttr = node.Attributes["MD5"];
				// Nodes without an MD5 attribute come from older packages and make the comparison
				// fail.
				if (mdAttr == null) throw new Exception("课件是老版本的课件, 没有找到课件页或资源的MD5值");
				if (string.IsNullOrEmpty(mdAttr.Value)) throw new Exception("未读取到课件页或资源的MD5值, 可能没有写入该值");
				string fileName = null;
				if (type == 0) {
					// The identifier page_3 gives the key Pages\page_3.xml, so NameWithoutExt
					// later yields page_3 for the thumbnail paths.
					fileName = "Pages\\" + node.Attributes["identifier"].Value + ".xml";
				}
				else if (type == 1) {
					// A resource is keyed by its herf value exactly as written; a missing
					// identifier or herf attribute throws, and the method returns false.
					fileName = node.Attributes["herf"].Value;
				}
				// If a key repeats, the first MD5 seen is kept.
				if (!container.ContainsKey(fileName)) {
					container.Add(fileName, new FileSyncInfoItem() { Name = fileName, Md5 = mdAttr.Value, Type=type});
				}
				valid = true;
			}
			catch (System.Exception e) {
				valid = false;
				Quanevel.Common.Utility.Logger.Log.Error(e);
			}
			return valid;
		}
		#endregion
	}
	/// <summary>
	/// 文件同步信息的结构
	/// </summary>
	class FileSyncInfoItem {
		private string _Name;
		private string _Md5;
		/// <summary>
		/// Holds 0 for page nodes and 1 for resource nodes, as set by GetManifestItemMd5.
		/// </summary>
		private int _Type;
		/// <summary>
		/// 文件名
		/// </summary>
		public string Name {
			get { return _Name; }
			set { _Name = value; }
		}
		/// <summary>
		/// 没有扩展名的文件名
		/// </summary>
		public string NameWithoutExt {
			get {
				if (string.IsNullOrEmpty(Name)) return null;
				// For example, Pages\page_3.xml gives page_3.
				return System.IO.Path.GetFileNameWithoutExtension(Name);
			}
		}
		/// <summary>
		/// 文件的MD5值
		/// </summary>
		public string Md5 {
			get { return _Md5; }
			set { _Md5 = value; }
		}
		/// <summary>
		/// 文件类型
		/// </summary>
		public int Type {
			get { return _Type; }
			set { _Type = value; }
		}
		/// <summary>
		/// Equality uses only the MD5 text, compared with case; name and type are ignored.
		/// </summary>
		public override bool Equals(object obj) {
			FileSyncInfoItem ai = obj as FileSyncInfoItem;
			// An empty hash on either side never counts as equal, not even to itself.
			if (ai == null || string.IsNullOrEmpty(ai.Md5) || string.IsNullOrEmpty(this.Md5)) {
				return false;
			}
			return this.Md5.Equals(ai.Md5);
		}
	}
}
