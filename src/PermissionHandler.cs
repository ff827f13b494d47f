/*
 * Lets the player into the Swipe scene only after the Android write-external-storage permission is
 * granted. Start first removes cached localisation JSON files, then reads the permission status. A
 * granted status loads Swipe at once; otherwise a popup shows a localised prompt. The canQuit
 * flag, set from the status or from the request callback, decides whether the popup's OK button
 * asks again or quits. The callback is subscribed in Awake and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class PermissionHandler : MonoBehaviour
{
	public Transform mPopUp;
	public Font NormalFont;
	public Font RussianFont;

	/// <summary>
	/// True once the permission has been denied for good. In that case OK quits instead of asking
	/// again, and the prompt is the longer one that points to the settings screen.
	/// </summary>
	bool canQuit = false;

	void Awake()
	{
		// Subscribing in Awake puts the handler in place before any request made through
		// AskForPermissions can answer.
		NoodlePermissionGranter.PermissionRequestCallback += PermissionResponseCallback;
		
	}
	
	void OnDestroy() {
		NoodlePermissionGranter.PermissionRequestCallback -= PermissionResponseCallback;
	}

	void Start()
	{
		DeleteLocalizationJsons ();
		GetPermissionStatus ();
	}

	public void AskForPermissions()
	{
		NoodlePermissionGranter.GrantPermission (NoodlePermissionGranter.NoodleAndroidPermission.WRITE_EXTERNAL_STORAGE);
	}
	
	public void GetPermissionStatus()
	{
		// A status other than -1, 0 or 1 leaves the popup hidden and loads nothing.
		int status = NoodlePermissionGranter.GetPermissionStatus ();

		if (status == -1) // Permission Granted
			Application.LoadLevel ("Swipe");
		else if(status == 0) // Permission Denied
		{
			mPopUp.gameObject.SetActive(true);
			mPopUp.FindChild("Cloud/Text").GetComponent<Text>().text = GetLocalisedText(1);
			canQuit = false;
		}
		else if(status == 1) // Once Denied
		{
			mPopUp.gameObject.SetActive(true);
			mPopUp.FindChild("Cloud/Text").GetComponent<Text>().text = GetLocalisedText(2);
			canQuit = true;
		}
	}

	/// <summary>
	/// Receives the result of GrantPermission. A plain denial shows the short prompt and lets OK
	/// ask again, a permanent denial shows the settings prompt and makes OK quit, and a grant loads
	/// Swipe.
	/// </summary>
	public void PermissionResponseCallback(bool isPermissionGranted, bool isAlwaysDeny)
	{
		if (!isAlwaysDeny) 
		{
			canQuit = false;
			if(!isPermissionGranted)
			{
				mPopUp.gameObject.SetActive(true);
				mPopUp.FindChild("Cloud/Text").GetComponent<Text>().text = GetLocalisedText(1);
			}
			else
				Application.LoadLevel ("Swipe");
		} 
		else
		{
			mPopUp.gameObject.SetActive(true);
			mPopUp.FindChild("Cloud/Text").GetComponent<Text>().text = GetLocalisedText(2);
			canQuit = true;
		}
	}

	public void OnPopupOk()
	{
		mPopUp.gameObject.SetActive (false);
		if (!canQuit)
			AskForPermissions ();
		else 
			Application.Quit ();
	}

	private string GetLocalisedText(int textNum)
	{
		string prompt = string.Empty;
		string promptWithSettings = string.Empty;

		string currentLocale = Application.systemLanguage.ToString ();
		// The locale code is the first two letters of the system language's enum name, so French
		// gives "fr" and Portuguese gives "po". The overrides below fix names whose first two
		// letters clash with or differ from the code; Polish, for example, would otherwise also
		// give "po" and pick the Portuguese text.
		string locale = currentLocale.Substring (0, 2).ToLower ();
		
		if (currentLocale == "Polish")
			locale = "pl";
		else if (currentLocale == "Turkish")
			locale = "tr";
		else if (currentLocale == "German")
			locale = "de";
		else if (currentLocale == "Spanish")
			locale = "es";
		
		// The font is reset on each call so a Russian font chosen earlier does not stay on the
		// label for another language; only the "ru" case swaps in RussianFont.
		mPopUp.FindChild ("Cloud/Text").GetComponent<Text> ().font = NormalFont;

		switch (locale) {
		case "en":
			prompt = "Ever After High requires that you enable the Storage permission in order to save your in-game data.";
			promptWithSettings = "Ever After High requires that you enable the Storage permission in order to save your in-game data. To do this, please go to the Settings/Apps/Ever After High/Permissions.";
			break;
		case "fr":
			prompt = "Ever After High requiert que tu actives la permission de stockage afin de sauvegarder tes données de jeu.";
			promptWithSettings = "Ever After High requiert que tu actives la permission de stockage afin de sauvegarder tes données de jeu. Pour le faire, rends-toi dans Paramètres/Applications/Ever After High/Permissions.";
			break;
		case "it":
			prompt = "L'app Ever After High richiede l'autorizzazione all'archiviazione dei tuoi dati di gioco.";
			promptWithSettings = "L'app Ever After High richiede l'autorizzazione all'archiviazione dei tuoi dati di gioco. Per concederla vai su Impostazioni/App//Ever After High/Autorizzazioni.";
			break;
		case "de":
		// Paired labels accept both the language code and the first two letters of the enum name.
		case "ge":
			prompt = "Ever After High benötigt die Berechtigung für den Zugriff auf deinen Speicherplatz, um Spielfortschritte speichern zu können.";
			promptWithSettings = "Ever After High benötigt die Berechtigung für den Zugriff auf deinen Speicherplatz, um Spielfortschritte speichern zu können. Geh dazu bitte auf deinem Gerät in Einstellungen/Apps/Ever After High/Berechtigungen.";
			break;
		case "pt":
		case "po":
			prompt = "Ever After High requer que você habilite a permissão de armazenamento para salvar seus dados do jogo.";
			promptWithSettings = "Ever After High requer que você habilite a permissão de armazenamento para salvar seus dados do jogo. Para fazer isso, vá para Configurações/Apps/Ever After High/Permissões";
			break;
		case "ru":
			mPopUp.FindChild ("Cloud/Text").GetComponent<Text> ().font = RussianFont;
			prompt = "Ever After High необходим доступ к Хранилищу для сохранения ваших игровых данных.";
			promptWithSettings = "Ever After High необходим доступ к Хранилищу для сохранения ваших игровых данных. Чтобы предоставить доступ, перейдите в раздел Настройки/Приложения/Ever After High/Разрешения.";
			break;
		case "es":
		case "sp":
			prompt = "Ever After High requiere que habilite el permiso de almacenamiento para guardar los datos del juego.";
			promptWithSettings = "Ever After High requiere que habilite el permiso de almacenamiento para guardar los datos del juego. Para hacer esto, vaya a Settings/Apps/Ever After High/Permissions (Configuración/Aplicaciones/Ever After High/Permisos).";
			break;
		case "tr":
		case "tu":
			prompt = "Ever After High, oyun içi verilerinin kaydedilmesi için Hafıza erişiminin etkinleştirilmesini gerektirmektedir.";
			promptWithSettings = "Ever After High, oyun içi verilerinin kaydedilmesi için Hafıza erişiminin etkinleştirilmesini gerektirmektedir. Bunun yapılabilmesi için lütfen Ayarlar/Uygulamalar/Ever After High/İzinler bölümüne git.";
			break;
		case "pl":
			prompt = "Ever After High wymaga uprawnień do korzystania z przestrzeni magazynowej w celu zapisywania danych gry.";
			promptWithSettings = "Ever After High wymaga uprawnień do korzystania z przestrzeni magazynowej w celu zapisywania danych gry. Aby udzielić wymaganych uprawnień, odwiedź menu Ustawienia/Aplikacje/Ever After High/Uprawnienia.";
			break;
		// Any unmatched language, for example Japanese giving "ja", falls back to the English
		// text.
		default:
			prompt = "Ever After High requires that you enable the Storage permission in order to save your in-game data.";
			promptWithSettings = "Ever After High requires that you enable the Storage permission in order to save your in-game data. To do this, please go to the Settings/Apps/Ever After High/Permissions.";
			break;
		}

		// Only 1 selects the short prompt; any other number returns the version with the settings
		// path.
		if (textNum == 1)
			return prompt;
		else
			return promptWithSettings;
	}

	/// <summary>
	/// Removes nine localisation JSON files from the persistent data folder by fixed name.
	/// File.Exists guards each delete, so files that are absent are skipped.
	/// </summary>
	private void DeleteLocalizationJsons()
	{
		Debug.Log ("Deleting localised docs");

		if (File.Exists (Application.persistentDataPath + "/En.JSON"))
			File.Delete (Application.persistentDataPath + "/En.JSON");
		
		if (File.Exists (Application.persistentDataPath + "/Fr.JSON"))
			File.Delete (Application.persistentDataPath + "/Fr.JSON");
		
		if (File.Exists (Application.persistentDataPath + "/Es.JSON"))
			File.Delete (Application.persistentDataPath + "/Es.JSON");
		
		if (File.Exists (Application.persistentDataPath + "/De.JSON"))
			File.Delete (Application.persistentDataPath + "/De.JSON");
		
		if (File.Exists (Application.persistentDataPath + "/Br.JSON"))
			File.Delete (Application.persistentDataPath + "/Br.JSON");
		
		if (File.Exists (Application.persistentDataPath + "/Ru.JSON"))
			File.Delete (Application.persistentDataPath + "/Ru.JSON");
		
		if (File.Exists (Application.persistentDataPath + "/It.JSON"))
			File.Delete (Application.persistentDataPath + "/It.JSON");
		
		if (File.Exists (Application.persistentDataPath + "/Pl.JSON"))
			File.Delete (Application.persistentDataPath + "/Pl.JSON");
		
		if (File.Exists (Application.persistentDataPath + "/Tr.JSON"))
			File.Delete (Application.persistentDataPath + "/Tr.JSON");
	}

}
