using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class load_from_workshop : MonoBehaviour
{
	Image ico_image;
	GameObject wait_ico;
	public string img_URL;
	public string info_url;
	GameObject download_button;
	GameObject subscrible_button;
	GameObject unsubscrible_button;
	Image level_ico;
	Text name_text;
	public string file_folder;
	public string file_name;
	main_menu main_menu_script;

	void Awake ()
	{
		name_text = transform.Find("name").GetComponent<Text>();
		subscrible_button = transform.Find("subscrible").gameObject;
		unsubscrible_button = transform.Find("unsubscrible").gameObject;
		download_button = transform.Find("download").gameObject;
		main_menu_script = FindObjectOfType<main_menu>();
		ico_image = transform.Find("ico").GetComponent<Image>();
		wait_ico = transform.Find ("wait").gameObject;
		
	}

	void Update ()
	{
		
	}

	public void Init (WorkshopItem wi)
	{
		img_URL = wi.img_url;
		// A non-null folder means the item is already on disk, so the download button is hidden
		// and the entry becomes clickable.
		if(wi.folder != null)
		{
			ItemDowloaded(wi);
		}
		// Any positive value shows the unsubscribe button; zero shows the subscribe button.
		OnSubUnsib(wi.subscribled ? 1 : 0);
		name_text.text = wi.title;
		file_folder = wi.folder;
		info_url = wi.info_url;
		StartCoroutine(GetImage ());
		
	}

	IEnumerator GetImage ()
	{
		
	    using (WWW www = new WWW (img_URL)) 
		{
			// Yielding the WWW suspends the coroutine until the download finishes. The texture is
			// then wrapped in a sprite that covers the whole image, with its pivot at the
			// bottom-left corner.
			yield return www;
			Texture2D t = www.texture;
			Sprite s = Sprite.Create( t, new Rect(0.0f, 0.0f, t.width, t.height), Vector2.zero );
			ico_image.sprite = s;
			wait_ico.SetActive (false);
		}
 
        
	}

	public void LoadLevel ()
	{
		main_menu_script.LoadLevelFromWorkshop(file_folder, file_name);
	}

	public void SubUnsub (int s)
	{
		FindObjectOfType<workshop_manager>().SubUnsub(this, s);
	}

	public void Download ()
	{
		FindObjectOfType<workshop_manager>().Download(this);
	}

	public void OnSubUnsib (int s)
	{
		
		if(s > 0)
		{
			subscrible_button.SetActive(false);
			unsubscrible_button.SetActive(true);
		}
		else
		{
			unsubscrible_button.SetActive(false);
			subscrible_button.SetActive(true);
		}
	}

	public void ItemDowloaded (WorkshopItem wi)
	{
		file_folder = wi.folder;
		file_name = wi.file_name;
		download_button.SetActive(false);
		// White removes any tint from the icon.
		ico_image.color = Color.white;
		GetComponent<Button>().interactable = true;
	}

	public void OpenInfoURL ()
	{
		Application.OpenURL(info_url);
	}

}
