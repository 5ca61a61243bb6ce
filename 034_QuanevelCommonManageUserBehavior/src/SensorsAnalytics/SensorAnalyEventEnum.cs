namespace Quanevel.Common.ManageUserBehavior.SensorsAnalytics
{
    /// <summary>
    /// 网校行为事件枚举
    /// </summary>
    public enum SensorAnalyEventEnum 
    {
        /// <summary>
        /// 进入备课
        /// </summary>
        EnterTA,

        /// <summary>
        /// 退出备课
        /// </summary>
        QuitTA,
        #region 互动资源模块
        /// <summary>
        /// 创建互动资源-开始
        /// </summary>
        CreateInteractResourceBegin,
        /// <summary>
        /// 创建互动资源
        /// </summary>
        CreateInteractResource,
        /// <summary>
        /// 上传资源-开始
        /// </summary>
        UploadResourceBegin,
        /// <summary>
        /// 上传资源
        /// </summary>
        UploadResource,
        /// <summary>
        /// 下载资源-开始
        /// </summary>
        DownloadResourceBegin,
        /// <summary>
        /// 下载资源
        /// </summary>
        DownloadResource,
        /// <summary>
        /// 浏览资源
        /// </summary>
        ListResource,
        /// <summary>
        /// 搜索资源
        /// </summary>
        SearchResource,

        /// <summary>
        /// 同步资源到预习
        /// </summary>
        SyncResourceToPreLesson,

        /// <summary>
        /// 查看资源详情
        /// </summary>
        ViewResource,
        /// <summary>
        /// 编辑资源资源-开始
        /// </summary>
        EditResourceBegin,
        /// <summary>
        /// 编辑资源
        /// </summary>
        EditResource,
        /// <summary>
        /// 删除资源
        /// </summary>
        DeleteResource,
        /// <summary>
        /// 分享资源
        /// </summary>
        ShareResource,
        /// <summary>
        /// 收藏资源
        /// </summary>
        CollectResource,
        /// <summary>
        /// 评论资源
        /// </summary>
        CommentResource,
        /// <summary>
        /// 评分资源
        /// </summary>
        ScoreResource,
        /// <summary>
        /// 举报资源
        /// </summary>
        ReportResource,
        /// <summary>
        /// 给资源贴标签
        /// </summary>
        LabelResource,
        /// <summary>
        /// 取消分享资源
        /// </summary>
        CancelShareResource,
        /// <summary>
        ///取消收藏资源
        /// </summary>
        CancelCollectResource,

        #endregion
        #region 学案模块
        /// <summary>
        /// 创建学案-开始
        /// </summary>
        CreateGuidanceBegin,
        /// <summary>
        /// 创建学案
        /// </summary>
        CreateGuidance,
        /// <summary>
        /// 添加练习到学案
        /// </summary>
        AddQuizToGuidance,
        /// <summary>
        /// 添加资源到学案
        /// </summary>
        AddResourceToGuidance,
        /// <summary>
        /// 下发学案
        /// </summary>
        SendGuidance,
        /// <summary>
        /// 浏览学案
        /// </summary>
        ViewGuidance,
        /// <summary>
        /// 添加备注到学案
        /// </summary>
        ConsulGuidance,

        /// <summary>
        /// 编辑学案-开始
        /// </summary>
        EditGuidanceBegin,
        /// <summary>
        /// 编辑学案
        /// </summary>
        EditGuidance,
        /// <summary>
        /// 删除学案
        /// </summary>
        DeleteGuidance,
        /// <summary>
        /// 分享学案
        /// </summary>
        ShareGuidance,
        /// <summary>
        /// 收藏学案
        /// </summary>
        CollectGuidance,
        /// <summary>
        /// 评论学案
        /// </summary>
        CommentGuidance,
        /// <summary>
        /// 评分学案
        /// </summary>
        ScoreGuidance,
        /// <summary>
        /// 举报学案
        /// </summary>
        ReportGuidance,

        /// <summary>
        /// 导出学案
        /// </summary>
        ExportGuidance,
        /// <summary>
        /// 取消分享学案
        /// </summary>
        CancelShareGuidance,
        /// <summary>
        /// 取消收藏学案
        /// </summary>
        CancelCollectGuidance,

        /// <summary>
        /// 浏览课堂记录
        /// </summary>
        ViewClassRecord,

        /// <summary>
        /// 发送课堂记录
        /// </summary>
        SendClassRecord,

        /// <summary>
        /// 取消发送课堂记录
        /// </summary>
        CancelSendClassRecord,

        #endregion
        #region 练习模块
        /// <summary>
        /// 创建练习-开始
        /// </summary>
        CreateExcerciseBegin,
        /// <summary>
        /// 创建练习
        /// </summary>
        CreateExcercise,

        /// <summary>
        /// 导入练习
        /// </summary>
        ImportExcercise,

        /// <summary>
        /// 编辑练习-开始
        /// </summary>
        EditExcerciseBegin,
        /// <summary>
        /// 编辑练习
        /// </summary>
        EditExcercise,
        /// <summary>
        /// 删除练习
        /// </summary>
        DeleteExcercise,
        /// <summary>
        /// 分享练习
        /// </summary>
        ShareExcercise,
        /// <summary>
        /// 收藏练习
        /// </summary>
        CollectExcercise,
        
        /// <summary>
        /// 取消收藏练习
        /// </summary>
        CancelCollectExcercise,
        /// <summary>
        /// 取消分享练习
        /// </summary>
        CancelShareExcercise,
        /// <summary>
        /// 举报练习
        /// </summary>
        ReportExcercise,

        #endregion
        #region 预习
        /// <summary>
        /// 插入预习
        /// </summary>
        InsertPrelesson,
        /// <summary>
        /// 导出预习
        /// </summary>
        ExportPrelesson,
        /// <summary>
        /// 上传预习
        /// </summary>
        UploadPrelessonBegin,
        /// <summary>
        /// 上传预习
        /// </summary>
        UploadPrelesson,
        /// <summary>
        /// 下载预习
        /// </summary>
        DownloadPrelessonBegin,
        /// <summary>
        /// 下载预习
        /// </summary>
        DownloadPrelesson,
        /// <summary>
        /// 查看预习
        /// </summary>
        ViewPrelesson,
        /// <summary>
        /// 编辑预习
        /// </summary>
        EditPrelessonBegin,
        /// <summary>
        /// 编辑预习
        /// </summary>
        EditPrelesson,
        /// <summary>
        /// 删除预习
        /// </summary>
        DeletePrelesson,
        /// <summary>
        /// 收藏预习
        /// </summary>
        CollectPrelesson,
        /// <summary>
        /// 分享预习
        /// </summary>
        SharePrelesson,
        /// <summary>
        /// 取消分享预习
        /// </summary>
        CancelSharePrelesson,
        /// <summary>
        /// 取消收藏预习
        /// </summary>
        CancelCollectPrelesson,
        /// <summary>
        /// 添加备注到预习
        /// </summary>
        CommentPrelesson,
        #endregion

        #region 随堂练习模块
        /// <summary>
        /// 创建随堂练习-开始
        /// </summary>
        CreateQuizBegin,
        /// <summary>
        /// 创建随堂练习
        /// </summary>
        CreateQuiz,

        /// <summary>
        /// 添加练习到随堂练习
        /// </summary>
        AddExcerciseToQuiz,
        /// <summary>
        /// 从随堂练习删除练习
        /// </summary>
        RemoveExcerciseFromQuiz,
        /// <summary>
        /// 下发随堂练习
        /// </summary>
        SendQuiz,
        /// <summary>
        /// 编辑随堂练习-开始
        /// </summary>
        EditQuizBegin,
        /// <summary>
        /// 编辑随堂练习
        /// </summary>
        EditQuiz,

        /// <summary>
        /// 浏览随堂练习批改结果
        /// </summary>
        ViewQuiz,

        /// <summary>
        /// 导入随堂练习
        /// </summary>
        ImportQuiz,
        /// <summary>
        /// 导出随堂练习
        /// </summary>
        ExportQuiz,
        /// <summary>
        /// 删除随堂练习
        /// </summary>
        DeleteQuiz,
        /// <summary>
        /// 查看随堂练习
        /// </summary>
        ReviewQuiz,
        /// <summary>
        /// 打印随堂练习
        /// </summary>
        PrintQuiz,
        #endregion
        #region 答题卡模块
        /// <summary>
        /// 创建答题卡-开始
        /// </summary>
        CreateAnswerCardBegin,
        /// <summary>
        /// 创建答题卡
        /// </summary>
        CreateAnswerCard,
        /// <summary>
        /// 编辑答题卡-开始
        /// </summary>
        EditAnswerCardBegin,
        /// <summary>
        /// 编辑答题卡
        /// </summary>
        EditAnswerCard,
        /// <summary>
        /// 删除答题卡
        /// </summary>
        DeleteAnswerCard,
        /// <summary>
        /// 下发答题卡
        /// </summary>
        SendAnswerCard,
        /// <summary>
        /// 浏览答题卡批改结果
        /// </summary>
        ViewAnswerCard,
        /// <summary>
        /// 查看答题卡
        /// </summary>
        ReviewAnswerCard,
        /// <summary>
        /// 打印答题卡
        /// </summary>
        PrintAnswerCard,
        #endregion
        #region 课后作业
        /// <summary>
        /// 创建并下发课后作业-开始
        /// </summary>
        SendHomeworkBegin,
        /// <summary>
        /// 创建并下发课后作业
        /// </summary>
        SendHomework,

        /// <summary>
        /// 创建并保存课后作业
        /// </summary>
        SaveHomework,

        /// <summary>
        /// 添加资源到课后作业
        /// </summary>
        AddResourceToHomework,
        /// <summary>
        /// 从课后作业删除资源
        /// </summary>
        RemoveResourceFromHomework,
        /// <summary>
        /// 浏览课后作业
        /// </summary>
        ViewHomework,
        /// <summary>
        /// 添加备注到课后作业
        /// </summary>
        ConsulHomework,


        /// <summary>
        /// 编辑课后作业-开始
        /// </summary>
        EditHomeworkBegin,
        /// <summary>
        /// 编辑课后作业
        /// </summary>
        EditHomework,
        /// <summary>
        /// 删除课后作业
        /// </summary>
        DeleteHomework,
        /// <summary>
        /// 取消下发课后作业
        /// </summary>
        CancelSendHomework,

        #endregion

        #region 教学工具
        /// <summary>
        /// 设置教学工具-开始
        /// </summary>
        SetupScienceToolsBegin,
        /// <summary>
        /// 设置教学工具
        /// </summary>
        SetupScienceTools,
        /// <summary>
        /// 打开教学工具
        /// </summary>
        OpenScienceTools,
        /// <summary>
        /// 浏览教学工具
        /// </summary>
        ViewScienceTools,

        /// <summary>
        /// 打开我的空间
        /// </summary>
        OpenMySpace,
        /// <summary>
        /// 打开教学统计
        /// </summary>
        OpenTeachStat,
        /// <summary>
        /// 打开任务中心
        /// </summary>
        OpenTasks,

        /// <summary>
        /// 打开班级管理
        /// </summary>
        OpenMyRecord,
        #endregion
        #region 教材管理
        /// <summary>
        /// 添加教材-开始
        /// </summary>
        AddTextbookBegin,
        /// <summary>
        /// 添加教材
        /// </summary>
        AddTextbook,

        /// <summary>
        /// 自定义教材-开始
        /// </summary>
        CustomTextbookBegin,
        /// <summary>
        /// 自定义教材
        /// </summary>
        CustomTextbook,

        /// <summary>
        /// 设置教材目录-开始
        /// </summary>
        CustomCategoryBegin,
        /// <summary>
        /// 设置教材目录
        /// </summary>
        CustomCategory,

        #endregion



        /// <summary>
        /// 查看学案-开始
        /// </summary>
        ReviewGuidanceBegin,

        /// <summary>
        /// 查看学案
        /// </summary>
        ReviewGuidance,

        /// <summary>
        /// 查看课后作业-开始
        /// </summary>
        ReviewHomeworkBegin,

        /// <summary>
        /// 查看课后作业
        /// </summary>
        ReviewHomework,
        /// <summary>
        /// 打开外链
        /// </summary>
        OpenLink,
        /// <summary>
        /// 创建微课
        /// </summary>
        CreateMicrolecture,
        /// <summary>
        /// 选择资源分类
        /// </summary>
        SelectResourceCategory,
        /// <summary>
        /// 全选资源
        /// </summary>
        SelectAllResource,
        /// <summary>
        /// 按地区筛选资源
        /// </summary>
        FiltrateByRegion,
        /// <summary>
        /// 按格式筛选资源
        /// </summary>
        FiltrateByFormat,
        /// <summary>
        /// 按分类筛选资源
        /// </summary>
        FiltrateByCategory,
        /// <summary>
        /// 按上传时间筛选资源
        /// </summary>
        FiltrateByDate,
        /// <summary>
        /// 按获奖状态筛选资源
        /// </summary>
        FiltrateByAwards,
        /// <summary>
        /// 打开上传资源窗口
        /// </summary>
        SendUpResource,
        /// <summary>
        /// 绑定文字云服务
        /// </summary>
        BindWPS,
        /// <summary>
        /// 打开文字云服务
        /// </summary>
        OpenWPS,
        /// <summary>
        /// 查看全部文字云服务
        /// </summary>
        ViewAllWPS,
        /// <summary>
        /// 推荐公共资源
        /// </summary>
        RecommendResource,
        /// <summary>
        /// 回复评论内容
        /// </summary>
        ReplyComment,
        /// <summary>
        /// 资源排序
        /// </summary>
        SortResource,
        /// <summary>
        /// 资源排序：按评分
        /// </summary>
        SortResourceByScore,
        /// <summary>
        /// 资源排序：按被收藏次数
        /// </summary>
        SortResourceByCollectionTimes,
        /// <summary>
        /// 资源排序：按更新时间
        /// </summary>
        SortResourceByUpdateTime,
        /// <summary>
        /// 资源排序：按官方推荐排序
        /// </summary>
        SortResourceByRecommendIndex,
        /// <summary>
        /// 资源排序：默认排序
        /// </summary>
        SortResourceDefault,
        /// <summary>
        /// 移动资源
        /// </summary>
        MoveResource,
        /// <summary>
        /// 无结果时点击结果为空试试的默认资源
        /// </summary>
        GetResourceEmpty,
        /// <summary>
        /// 浏览推荐资源
        /// </summary>
        ViewRecoResource,
        /// <summary>
        /// 双师发送历史列表
        /// </summary>
        SendHistory,
        /// <summary>
        /// 移动学案
        /// </summary>
        MoveGuidance,
        /// <summary>
        /// 全选学案
        /// </summary>
        SelectAllGuidance,
        /// <summary>
        /// 学案排序：默认排序
        /// </summary>
        SortGuidanceDefault,
        /// <summary>
        /// 学案排序：按评分
        /// </summary>
        SortGuidanceByScore,
        /// <summary>
        /// 学案排序：按被收藏次数
        /// </summary>
        SortGuidanceByCollectionTimes,
        /// <summary>
        /// 学案排序：按浏览次
        /// </summary>
        SortGuidanceByViewTimes,
        /// <summary>
        /// 按地区筛选学案
        /// </summary>
        FiltrateGuidanceByRegion,

        /// <summary>
        /// 创建评测组-开始
        /// </summary>
        InsertExamBegin,
        /// <summary>
        /// 评测组排序
        /// </summary>
        SortExam,
        /// <summary>
        /// 筛选评测组
        /// </summary>
        FiltrateExam,
        /// <summary>
        /// 添加预习到评测组
        /// </summary>
        AddToExam,
        /// <summary>
        /// 批量添加预习到评测组
        /// </summary>
        BatchAddToExam,
        /// <summary>
        /// 创建评测组
        /// </summary>
        InsertExam,
        /// <summary>
        /// 添加动画到评测组
        /// </summary>
        AddAnimation,
        /// <summary>
        /// 导出评测组到课件
        /// </summary>
        ExportPreparation,
        /// <summary>
        /// 课前预习导入预习
        /// </summary>
        ImportPrelesson,
        /// <summary>
        /// 查看教案
        /// </summary>
        ViewTeachingPlan,
        /// <summary>
        /// 开始上课
        /// </summary>
        StartTeaching,
        /// <summary>
        /// 全选预习资源
        /// </summary>
        SelectAllPrelesson,
        /// <summary>
        /// 预习资源移动到其他目录
        /// </summary>
        MovePrelesson,
        /// <summary>
        /// Like every member here, this one has no explicit value, so its number is one more than
        /// MovePrelesson's. Inserting, removing or reordering any member above it changes this
        /// number and every number after it, so any stored or transmitted integer forms of these
        /// events would no longer line up. Its name, however, does not depend on position, so new
        /// members are safest added at the end of the list.
        /// </summary>
        RecommendPrelesson,
        /// <summary>
        /// 预习资源排序
        /// </summary>
        SortPrelesson,
        /// <summary>
        /// 筛选预习资源
        /// </summary>
        FiltratePrelesson,
        /// <summary>
        /// 查看课堂记录
        /// </summary>
        ViewClassData,
        /// <summary>
        /// 查看课堂评估详情
        /// </summary>
        ViewClassAssessment,
        /// <summary>
        /// 下载课堂记录
        /// </summary>
        DownloadRecord,
        /// <summary>
        /// 保存同步课堂或微课
        /// </summary>
        SyncToMyResource,
        /// <summary>
        /// 班级移动学案
        /// </summary>
        MoveClass,
        /// <summary>
        /// 删除班级学案
        /// </summary>
        DeleteClass,
        /// <summary>
        /// 全选班级学案
        /// </summary>
        SelectAllClass,
        /// <summary>
        /// 全选导入学案时，选章节
        /// </summary>
        ChangeChapter,
        /// <summary>
        /// 通过或取消通过发布的课堂记录
        /// </summary>
        Public,
        /// <summary>
        /// 课后作业筛选
        /// </summary>
        FiltrateHomework,
        /// <summary>
        /// 标记已批改
        /// </summary>
        DeleteMark,
        /// <summary>
        /// 评估作业
        /// </summary>
        EvaluateHomework,
        /// <summary>
        /// 个性化评语
        /// </summary>
        PersonalizedComment,
        /// <summary>
        /// 调整截止时间
        /// </summary>
        DelayHomework,
        /// <summary>
        /// 自定义章节
        /// </summary>
        CustomChapter,
        /// <summary>
        /// 添加章节
        /// </summary>
        AddChapter,
        /// <summary>
        /// 修改章节
        /// </summary>
        ModifyChapter,
        /// <summary>
        /// 删除章节
        /// </summary>
        DeleteChapter,
        /// <summary>
        /// 进入班级
        /// </summary>
        OpenClass,
        /// <summary>
        /// 打开通知消息
        /// </summary>
        OpenMsgCenter,
        /// <summary>
        /// 打开课堂记录全屏模式
        /// </summary>
        GoFullScreen,
        /// <summary>
        /// 开通自动推送
        /// </summary>
        PushAuto,
        /// <summary>
        /// 更新检查
        /// </summary>
        CheckUpdate,
        /// <summary>
        /// 打开设置
        /// </summary>
        LaunchSetting,
        /// <summary>
        /// 打开主界面
        /// </summary>
        ViewPage,
    }
}
