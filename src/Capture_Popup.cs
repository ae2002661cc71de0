/*
 * Shares the screenshot held by the camera manager to Instagram, Twitter or a generic share sheet,
 * and each share waits on a storage permission check. Open subscribes to the Instagram posting
 * result, and ClosePopup removes that subscription before it clears the menus and closes. Each
 * share method hands a callback to PermissionCheck. That method runs the callback at once when
 * write access is already granted. Otherwise it shows a localized explanation, requests storage
 * permissions when that dialog closes, and runs the stored callback from the request result. One
 * field holds the pending callback for all three share paths.
 */
using UnityEngine;
using UnityEngine.UI;

public class Capture_Popup : WindowPanel
{
    public Text Txt_Title;
    public Text Txt_Name;
    public Text Txt_Info;
    public Button Btn_OK;
    public RawImage Img_Capture;

    public override void Open()
    {
        base.Open();

        // The event is static, so each Open adds one more handler. ClosePopup has to run once per
        // Open, or a failed post would reach OnPostingCompleteAction several times and show
        // several dialogs.
        AndroidInstagramManager.OnPostingCompleteAction += OnPostingCompleteAction;
        OnlineLogger.SetCurrentScreen("Capture Mode", null);
    }

    public void ClosePopup()
    {
        // Removing the handler before Close keeps later posting results from reaching this popup
        // after it has closed.
        AndroidInstagramManager.OnPostingCompleteAction -= OnPostingCompleteAction;
        UIControlManager.Instance.ClearMenus();
        Close();
    }

    /// <summary>
    /// Does nothing unless a captured texture exists. The texture is read again inside the
    /// callback, so the share uses whatever texture is current when permission resolves, which can
    /// be after a system dialog.
    /// </summary>
    public void ShareInstagram()
    {
        if (CameraManager.Instance != null && CameraManager.Instance.texCapture != null)
        {
            Logger.Log(Logger.EVENT_TYPE.SCREEN_SHOT_SHARE);

            //write sd permission 체크
            PermissionCheck((bool granted) => {
                // The Instagram manager is checked here, not up front, because this callback can
                // run only after the permission dialogs have closed.
                if (granted && AndroidInstagramManager.Instance != null)
                {
                    AndroidInstagramManager.Instance.Share(CameraManager.Instance.texCapture, EditText.Text(100215));
                }
            });
        }
    }

    public void ShareTwitter()
    {
        if (CameraManager.Instance != null && CameraManager.Instance.texCapture != null)
        {
            Logger.Log(Logger.EVENT_TYPE.SCREEN_SHOT_SHARE);

            // Two localized strings joined by a newline form the message body. ShareEtc passes
            // only the first of them.
            string link = string.Format("{0}\n{1}", EditText.Text(100215), EditText.Text(100241));

            //write sd permission 체크
            PermissionCheck((bool granted) => {
                if (granted)
                    AndroidSocialGate.StartShareIntent(EditText.Text(100216), link, CameraManager.Instance.texCapture, "twi");
            });
        }
    }

    /// <summary>
    /// Uses the same capture check and permission gate as the other share methods. It passes an
    /// empty final argument to StartShareIntent where ShareTwitter passes "twi".
    /// </summary>
    public void ShareEtc()
    {
        if (CameraManager.Instance != null && CameraManager.Instance.texCapture != null)
        {
            Logger.Log(Logger.EVENT_TYPE.SCREEN_SHOT_SHARE);

            //write sd permission 체크
            PermissionCheck((bool granted) => {
                if (granted)
                    AndroidSocialGate.StartShareIntent(EditText.Text(100216), EditText.Text(100215), CameraManager.Instance.texCapture, "");
            });
        }
    }

    /// <summary>
    /// Only a Failed result gives feedback, as a native message dialog. Success and any other
    /// result leave the popup unchanged.
    /// </summary>
    void OnPostingCompleteAction(InstagramPostResult result)
    {
        if (result == InstagramPostResult.Success)
        {
        }
        else if (result == InstagramPostResult.Failed)
        {
            var popup = AndroidMessage.Create(EditText.Text(100217), EditText.Text(100218));
        }
    }

    /// <summary>
    /// Holds the callback of the share that is waiting on permission. A second PermissionCheck
    /// before the result arrives replaces it, so only the latest share runs.
    /// </summary>
    System.Action<bool> permission_act;
    /// <summary>
    /// Has three outcomes. If the platform says a rationale should be shown, the callback gets
    /// false at once and no request is made. If write access is already granted, the callback gets
    /// true synchronously. Otherwise a localized explanation dialog appears, and the permission
    /// request starts only after that dialog closes.
    /// </summary>
    void PermissionCheck(System.Action<bool> act)
    {
        permission_act = act;

        bool show = PermissionsManager.ShouldShowRequestPermission(AN_Permission.WRITE_EXTERNAL_STORAGE);

        if (show == true)
        {
            if (permission_act != null)
                permission_act(false);

            return;
        }

        bool granted = PermissionsManager.IsPermissionGranted(AN_Permission.WRITE_EXTERNAL_STORAGE);

        if (granted == true)
        {
            if (permission_act != null)
                permission_act(true);
        }
        else
        {
            AndroidMessage popup = null;
            // The explanation text is chosen by the current language code, and any language
            // without its own case falls to the English default. Every branch assigns popup before
            // the subscription below.
            switch (LanguageSetting.GetLang())
            {
                case (int)LanguageSetting.LANG.KR:     //kr
                    popup = AndroidMessage.Create("필수 권한 안내", "동영상 광고등의 광고와 데이터 저장 및 관리를 위해 다음과 같은 권한을 요청하고 있습니다. WRITE_EXTERNAL_STORAGE, READ_EXTERNAL_STORAGE, READ_PHONE_STATE 권한을 수락하지 않을 경우 게임이 정상 작동하지 않을 수 있습니다.");
                    break;

                case (int)LanguageSetting.LANG.JP:     //jp
                    popup = AndroidMessage.Create("アプリの権限", "『My Oasis』には広告の表示やセーブデータの管理の為の追加権限が必要です：\nWRITE_EXTERNAL_STORAGE, READ_EXTERNAL_STORAGE, READ_PHONE_STATE\n上記権限にアクセスできない場合にはアプリが正常に動作しない可能性がございます。");
                    break;

                case (int)LanguageSetting.LANG.CN:     //chinese
                    popup = AndroidMessage.Create("关于授权", "为了视频广告的储存以及管理，请求以下权限。不允许WRITE_EXTERNAL_STORAGE, READ_EXTERNAL_STORAGE, READ_PHONE_STATE权限，就可能会导致游戏无法正常运行。");
                    break;

                case (int)LanguageSetting.LANG.TW:     //chinese hk
                    popup = AndroidMessage.Create("關於授權", "為了視頻廣告的儲存以及管理，請求以下權限。若不允許WRITE_EXTERNAL_STORAGE, READ_EXTERNAL_STORAGE, READ_PHONE_STATE權限，就可能會導致遊戲無法正常運行。");
                    break;

                case (int)LanguageSetting.LANG.DE:     //german
                    popup = AndroidMessage.Create("Berechtigungen Hinzufügen", "Diese App erfordert Zugang auf Folgendes, damit Werbung angezeigt und Speicherdaten verwaltet werden können:\nWRITE_EXTERNAL_STORAGE, READ_EXTERNAL_STORAGE, READ_PHONE_STATE\nUnerwartete Fehler können auftreten, wenn diese Erlaubnis nicht erhalten wurde.");
                    break;

                case (int)LanguageSetting.LANG.RU:     //russian
                    popup = AndroidMessage.Create("Разрешения приложения", "Приложению необходим доступ к следующему для отображения рекламы и управления сохраненными данными:\nWRITE_EXTERNAL_STORAGE, READ_EXTERNAL_STORAGE, READ_PHONE_STATE\nНеожиданная ошибка может возникнуть, если эти разрешения не получены.");
                    break;

                case (int)LanguageSetting.LANG.ES:     //spanish
                    popup = AndroidMessage.Create("Permisos de la aplicación", "Esta aplicación requiere acceso a lo siguiente para mostrar anuncios y administrar los datos guardados:\nWRITE_EXTERNAL_STORAGE, READ_EXTERNAL_STORAGE, READ_PHONE_STATE\nPuede ocurrir un error inesperado cuando no se obtienen esos permisos.");
                    break;

                case (int)LanguageSetting.LANG.IT:     //italian
                    popup = AndroidMessage.Create("Autorizzazioni delle applicazioni", "Questa applicazione richiede l'accesso ai seguenti dati per visualizzare gli annunci e gestire i dati di salvataggio:\nWRITE_EXTERNAL_STORAGE, READ_EXTERNAL_STORAGE, READ_PHONE_STATE\nUn errore imprevisto può verificarsi quando tali autorizzazioni non vengono acquisite.");
                    break;

                case (int)LanguageSetting.LANG.id:     //indonesian
                    popup = AndroidMessage.Create("Izin Aplikasi", "Aplikasi ini memerlukan akses ke hal-hal berikut ini untuk menampilkan iklan dan mengelola data penyimpanan:\nWRITE_EXTERNAL_STORAGE, READ_EXTERNAL_STORAGE, READ_PHONE_STATE\nKesalahan tak terduga dapat terjadi saat izin-izin tersebut tidak diperoleh.");
                    break;
                case (int)LanguageSetting.LANG.th: //thai
                    popup = AndroidMessage.Create("สิทธิ์ของแอป", "แอปนี้ต้องการเข้าถึงข้อมูลดังต่อไปนี้เพื่อแสดงโฆษณาและจัดการข้อมูลที่บันทึก : \nWRITE_EXTERNAL_STORAGE, READ_EXTERNAL_STORAGE, READ_PHONE_STATE\nข้อผิดพลาดที่ไม่คาดคิดอาจเกิดขึ้นได้หากแอปไม่ได้รับสิทธิ์เหล่านี้");
                    break;
                case (int)LanguageSetting.LANG.PT: //POR
                    popup = AndroidMessage.Create("Permissões da aplicação", "Esta aplicação requer acesso aos seguintes para exibir anúncios e controlar dados guardados:\nWRITE_EXTERNAL_STORAGE, READ_EXTERNAL_STORAGE, READ_PHONE_STATE\nErro inesperado pode ocorrer quando estas permissões não são adquiridas.");
                    break;

                case (int)LanguageSetting.LANG.FR: //FRANSE
                    popup = AndroidMessage.Create("Autorisations d'app", "Cette app nécessite l'accès suivant pour afficher les pubs et gérer les données sauvegardées : WRITE_EXTERNAL_STORAGE, READ_EXTERNAL_STORAGE, READ_PHONE_STATE\nUne erreur inattendue peut survenir si ces autorisations ne sont pas obtenues.");
                    break;
                case (int)LanguageSetting.LANG.TR: //TURKISH
                    popup = AndroidMessage.Create("Uygulama İzinleri", "Bu uygulama, reklamları görüntülemek ve kaydetme verilerini yönetmek için aşağıdaki bilgilere erişimi gerektirir:\nWRITE_EXTERNAL_STORAGE, READ_EXTERNAL_STORAGE, READ_PHONE_STATE\nBu izinler alınmadığında beklenmedik bir hata oluşabilir.");
                    break;
                case (int)LanguageSetting.LANG.VN: //vietnam
                    popup = AndroidMessage.Create("Quyền sử dụng ứng dụng", "quyền truy cập vào các phần sau để hiển thị quảng cáo và quản lý dữ liệu lưu trữ:\nWRITE_EXTERNAL_STORAGE, READ_EXTERNAL_STORAGE, READ_PHONE_STATE\nCác lỗi không mong muốn có thể xảy ra khi bạn không cho phép những quyền truy cập này.");
                    break;
                default:
                    popup = AndroidMessage.Create("App Permissions", "This app requires access to the followings in order to display ads and manage save datas:\nWRITE_EXTERNAL_STORAGE, READ_EXTERNAL_STORAGE, READ_PHONE_STATE\nUnexpected error can occur when those permissions are not acquired.");
                    break;
            }

            // Any dialog result, dismissal included, leads to the system permission request in
            // OnMessageClose.
            popup.ActionComplete += OnMessageClose;
        }
    }

    /// <summary>
    /// Subscribes to the request result before requesting, so a result raised during
    /// RequestPermissions is still caught. Read and write storage are both requested, but only
    /// write decides the outcome.
    /// </summary>
    void OnMessageClose(AndroidDialogResult result)
    {
        PermissionsManager.ActionPermissionsRequestCompleted += HandleActionPermissionsRequestCompleted;
        SA.Common.Pattern.Singleton<PermissionsManager>.Instance.RequestPermissions(new AN_Permission[] { AN_Permission.WRITE_EXTERNAL_STORAGE, AN_Permission.READ_EXTERNAL_STORAGE });
    }

    /// <summary>
    /// Unsubscribes first, so the handler fires once per request and a later request does not run
    /// this popup's callback again. granted stays false on a failed request, a null state map or a
    /// missing write entry, and the read result is never consulted. Clearing permission_act
    /// afterwards drops the finished share's callback.
    /// </summary>
    void HandleActionPermissionsRequestCompleted(AN_GrantPermissionsResult res)
    {
        PermissionsManager.ActionPermissionsRequestCompleted -= HandleActionPermissionsRequestCompleted;
        bool granted = false;
        if (res.IsFailed)
            granted = false;
        else if (res.RequestedPermissionsState != null && res.RequestedPermissionsState.ContainsKey(AN_Permission.WRITE_EXTERNAL_STORAGE))
            granted = (res.RequestedPermissionsState[AN_Permission.WRITE_EXTERNAL_STORAGE] == AN_PermissionState.PermissionGranted) ? true : false;

        if (permission_act != null)
            permission_act(granted);
        permission_act = null;
    }
}
