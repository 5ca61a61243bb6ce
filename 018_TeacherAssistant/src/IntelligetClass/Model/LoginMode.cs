namespace IntelligetClass.Model
{
    /// <summary>
    /// How the teacher signed in (TeacherLoginInfo.LoginMode), as the client's login modes.
    /// </summary>
    public enum LoginMode
    {
        UserNameAndPwd = 0,

        QRCode = 1,

        ThirdPart = 2,
    }
}
