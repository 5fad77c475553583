using System;
using UnityEngine;

//--Dialog
//  |-Container
//    |-PlateObj
//    |-PaperObj
//    |-CloseButton
//    |-TitleTextObj
//    |-NoteText
//    |-OKButton
//    |-InputPasswordObj
//      |-Param
//      |-TitleText
//      |-Password
public class PasswordDialog : PanelManager
{
    public Keyboard m_Password;
    private Action action;

    public void SetAction (Action act)
    {
        action = act;
    }

    protected override void StartOpen ()
    {
        // The field is cleared on every open so that an earlier entry is not carried over.
        m_Password.Clear ();
    }

    /// <summary>
    /// ボタンリリース時処理
    /// </summary>
    /// <param name="iButton">リリースしたボタン</param>
    public override void ButtonReleased(ButtonManager iButton)
    {
        Debug.Log("RELEASED BUTTON : " + iButton.name);

        switch (iButton.name)
        {
        case "CloseButton":
            UIController.CloseDialog(name, null);
            break;

        //パスワード入力画面を開く
        case "InputPassword":
            // The keyboard callback does nothing here. The entered text is read later with GetText
            // when OK is pressed.
            m_Password.Open((Keyboard.RESULT result, string text) =>
                {
                });
            break;

        //OKボタン押下
        case "OKButton":
            CheckPassword();
            break;
        }
    }

    //パスワードチェック
    private void CheckPassword()
    {
        // The key and the entered text are passed in that order to the post parameter builder.
        string[] queries = { "nowpassword", m_Password.GetText() };

        //パスワードチェックAPIリクエスト
        Singleton<HTTPRequest2>.I.RequestAPI<UserSettingCheckPasswordModel>("/usersetting/checkpassword",
                                                                            HTTP.MakePostParams2(queries),
                                                                            (UserSettingCheckPasswordModel result) =>
        {
            Debug.Log ("result:" + result);
            // Any status other than exactly "OK" is treated as a wrong password.
            if (result.status.CompareTo ("OK") == 0)
            {
                //OK
                Native.TrackPageView("/InputPasswordSccess");
                WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/InputPasswordSccess", null) + "]");

                CheckSuccess();
            }
            else
            {
                // ERROR CODE:1 パスワードが間違っています。 表示
                UIController.OpenOkDialogStartCoroutine (null,  GameString.GetString ("SAFETY_ERROR_PASSWORD_COMPARE", false, true), null, null, false);
                
                Native.TrackPageView("/InputPasswordFailure");
                WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson((int)LogController.LOGTYPE.PAGEVIEW, 0, 0, "/InputPasswordFailure", null) + "]");
            }
        },
        () =>
        {
            // A request failure shows the network error dialog rather than the wrong-password
            // message.
            UIController.OpenNetworkErrorDialog (null);
        });
    }

    private void CheckSuccess ()
    {
        // The dialog is closed before the follow-up action runs. A null action is skipped.
        UIController.CloseDialog(name, null);
        if (action != null)
        {
            action.Invoke ();
        }
    }

    protected override void Open()
    {
    }

    protected override void FinishOpen()
    {
    }

    protected override void Opened()
    {
        CheckTouch ();
    }

    protected override void StartClose()
    {
    }

    protected override void Close()
    {
    }

    protected override void FinishClose()
    {
        gameObject.SetActive (false);
    }
}
