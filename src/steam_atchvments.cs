/*
 * Tracks collectible progress for achievements on an object that survives scene loads, and shows
 * an icon, a sound and an animation when one unlocks. Progress is held in an AtchivmentsData,
 * loaded from atch.dat in the persistent data path on the first scene load and written back when
 * the application quits. Each collect method records an object's id once per category and unlocks
 * that category's achievement when the count reaches 20. On entering story_level, it waits two
 * seconds and then destroys objects whose ids are already in the cats list.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.SceneManagement;
using UnityEngine.UI;



public class steam_atchvments : MonoBehaviour
{
	AtchivmentsData atch;
	AudioSource aud;
	Animation anim;
	Image ico;
	public Sprite [] icos_images;
	public AudioClip cat_sound;
	
	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
		SceneManager.sceneLoaded += LevelLoaded;
		
		aud = GetComponent<AudioSource>();
		anim = GetComponentInChildren<Animation>();		
		ico = transform.Find("panel/Image/ico").GetComponent<Image>();
	}
	
	void LevelLoaded(Scene s,LoadSceneMode m)
	{
		
		
		// The coroutine starts before LoadAtchivData runs, but its two-second wait means atch is
		// loaded by the time LoadCats reads it.
		if(s.name == "story_level")
		{
		
			StartCoroutine(LoadCatsData());		
		}
		
		if(atch == null)
		{
			LoadAtchivData();
		}
	}
	
	IEnumerator LoadCatsData()
	{
		yield return new WaitForSeconds(2);
		LoadCats();	
	}
	
	/// <summary>
	/// The index picks the icon: barrels 0, boxes 1, spheres 2, cats 3 and workshop 4, so
	/// icos_images needs at least five sprites.
	/// </summary>
	void UnlockAtchiment(int i)
	{
		ico.sprite = icos_images[i];
		aud.Play();
		anim.Play();
	}
	
	public void SetBarel(obj_id ob)
	{
		// Ids are capped at 20 and never added twice, so the unlock fires once, on the addition
		// that brings the count to exactly 20.
		if(atch.barrels.Count < 20)
		{
			if(!atch.barrels.Contains(ob.id))
			{
				atch.barrels.Add(ob.id);
				if(atch.barrels.Count == 20)
				{
					UnlockAtchiment(0);
				}
			}
		}
	}
	
	public void SetBox(obj_id ob)
	{
		if(atch.boxes.Count < 20)
		{
			if(!atch.boxes.Contains(ob.id))
			{
				atch.boxes.Add(ob.id);
				if(atch.boxes.Count == 20)
				{
					UnlockAtchiment(1);
				}
			}
		}
	}
	
	public void SetSpheres(obj_id ob)
	{
		if(atch.spheres.Count < 20)
		{
			if(!atch.spheres.Contains(ob.id))
			{
				atch.spheres.Add(ob.id);
				if(atch.spheres.Count == 20)
				{
					UnlockAtchiment(2);
				}
			}
		}
	}
	
	public void SetLevelToWorkshop()
	{
		if(!atch.workshop)
		{
			atch.workshop = true;
			UnlockAtchiment(4);
		}
	}
	
	public void SetCat(obj_id ob)
	{
		if(atch.cats.Count < 20)
		{
			if(!atch.cats.Contains(ob.id))
			{
				atch.cats.Add(ob.id);
				
				// The cat sound plays for every new id, not only when the achievement unlocks.
				aud.PlayOneShot(cat_sound);
				
				if(atch.cats.Count == 20)
				{
					UnlockAtchiment(3);
				}
			}
		}
	}
	
	
	void LoadAtchivData()
	{
		
		if(File.Exists(Application.persistentDataPath + "/atch.dat"))
		{
			try
			{
				atch = JsonUtility.FromJson<AtchivmentsData>(File.ReadAllText(Application.persistentDataPath + "/atch.dat"));
			}
			catch(ArgumentException)
			{
				
			}
		
			// Reached with atch still null when the JSON was malformed and the exception was
			// swallowed, so empty data is used instead.
			if(atch == null)
			{
				atch = new AtchivmentsData();
			}
		}
		else
		{
			atch = new AtchivmentsData();
		}
	}
	
	
	
	public void LoadCats()
	{
		obj_id[] objs = FindObjectsOfType<obj_id>();
		
		
		
		for(int i = 0; i< objs.Length;i ++)
		{
			for(int k =0; k<atch.cats.Count;k++)
			{
				if(objs[i].id == atch.cats[k])
				{
					// Any obj_id whose id is in cats is destroyed, so cats already collected do
					// not appear again.
					Destroy(objs[i].gameObject);
				}
			}
		}
	}
	
	void OnApplicationQuit()
	{	
		SaveAtchivData();
	}
	
	/// <summary>
	/// Called only from OnApplicationQuit and replaces the whole file.
	/// </summary>
	void SaveAtchivData()
	{
		File.WriteAllText(Application.persistentDataPath+"/atch.dat", JsonUtility.ToJson(atch));
	}
}

[Serializable]
public class AtchivmentsData
{
	public bool workshop;
	public List<string> barrels = new List<string>();
	public List<string> boxes = new List<string>();
	public List<string> spheres = new List<string>();
	public List<string> cats = new List<string>();
}
