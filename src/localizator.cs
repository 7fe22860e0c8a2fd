/*
 * Chooses which string arrays serve as lang and objs_lang, and keeps this object across scene
 * loads. With auto on, it uses the Russian arrays when the system language is Russian and the
 * English arrays otherwise. With auto off it follows lang_tupe, and any value other than rus or en
 * leaves the arrays as set in the inspector.
 */
using UnityEngine;

public class localizator : MonoBehaviour
{

	GameObject all_gui;
	public bool auto = true;
	public string[] lang;
	public string[] objs_lang;
	public string lang_tupe = "en";
	public string[] rus;
	public string[] rus_objs;
	public string[] en;
	public string[] en_objs;

	void Awake ()
	{
		DontDestroyOnLoad(gameObject);

		if(auto)
		{
			lang = en;
			objs_lang = en_objs;
			lang_tupe = "en";
			if(Application.systemLanguage == SystemLanguage.Russian)
			{
				lang = rus;
				objs_lang = rus_objs;
				lang_tupe = "rus";
			}
		}
		else
		{
			if(lang_tupe == "rus")
			{
				lang = rus;
				objs_lang = rus_objs;
				
			}
			if(lang_tupe == "en")
			{
				lang = en;
				objs_lang = en_objs;
			}
		}
	}
}
