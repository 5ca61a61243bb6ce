namespace TeacherAssistant.CoursewareEditor.Model.SubjectTools
{
	/// <summary>
	/// 学科工具回调值
	/// </summary>
	public enum CallbackResultEnum
	{

		/// <summary>
		/// 年级
		/// </summary>
		Grade = 1,

		/// <summary>
		/// 学科
		/// </summary>
		Subject = 2,

		/// <summary>
		/// 教材
		/// </summary>
		Volume = 3,

		/// <summary>
		/// 中文工具资源
		/// </summary>
		ChinestToolsMediaResource = 4,

		/// <summary>
		/// 预览示例课件
		/// </summary>
		PreviewDemoCourseware = 5,

		/// <summary>
		/// 预览共享课件
		/// </summary>
		PreviewShareCourseware = 6,

		/// <summary>
		/// 预览学科工具素材资源
		/// </summary>
		PreviewSubjectToolMedia = 7,

		/// <summary>
		/// 使用示例课件
		/// </summary>
		DemoCourseware = 8,

		/// <summary>
		/// 使用共享课件
		/// </summary>
		ShareCourseware = 9,

		/// <summary>
		/// 用户登录
		/// </summary>
		UserLogin = 10,

		/// <summary>
		/// 学科工具
		/// </summary>
		SubjectTools = 11,

		/// <summary>
		/// 素材资源
		/// </summary>
		MediaResources = 12,

		/// <summary>
		/// 电子教材
		/// </summary>
		EBook = 13,

		/// <summary>
		/// 备课本，我的课件
		/// </summary>
		MyCourseware = 14,

		/// <summary>
		/// 菜单变化
		/// </summary>
		MyCoursewareChangeMenu = 15,

		/// <summary>
		/// 发布课件
		/// </summary>
		MyCoursewarePublish = 16,

		/// <summary>
		/// 删除课件
		/// </summary>
		MyCoursewareDelete = 17,

		/// <summary>
		/// 程序信息
		/// </summary>
		ClientInfo = 18,

		/// <summary>
		/// 课件模板信息
		/// </summary>
		CoursewareTemplateInfo = 19,

		/// <summary>
		/// 预览资源
		/// <para/>多类型预览
		/// </summary>
		PreviewResource = 20,

		/// <summary>
		/// 添加资源收藏
		/// </summary>
		AddCollect = 21,

		/// <summary>
		/// 课件编辑器客户端信息
		/// </summary>
		skClientInfo = 22,

		/// <summary>
		/// 客户端下载次数
		/// </summary>
		DownloadClientCount = 23,

		/// <summary>
		/// 共享资源库中视频音频的操作
		/// </summary>
		ShareMediaResource = 24,

		/// <summary>
		/// 精品资源库中视频音频的操作
		/// </summary>
		ClassicMediaResource = 25,

		// Further callback kinds of the editor's resource library, subject tools and previews (Comm).
		QuerySubjectToolsList = 26,
		CheckTMPreFile = 27,
		CheckResource = 28,
		ImageNetSourceReturn = 29,
		H5NetSourceReturn = 30,
		MediaNetSourceReturn = 31,
		ChapterInitialize = 32,
		GetSubjectTools = 33,
		GetPriceCollection = 34,
		SubjectToolPreview = 35,
		MaterialPreview = 36,
		ResourcePreview = 37,
		ShareResourcePreview = 38,
	}
}
