/*
 * Plays collision sounds chosen by impact speed. In simple mode a random clip plays quietly
 * between 1 and 7 and at full volume from 7. In advanced mode a sound plays only when the first
 * contact's collider tag differs from the last one heard, using clip 0 or 1 by speed band.
 */
using UnityEngine;

public class phy_obj_hit_effect : MonoBehaviour {

    AudioSource aud;
    public AudioClip[] hit_sounds;
    string cur_tag;
    public bool advansed;
    /// <summary>
    /// Counts open collisions; when the count returns to zero, the remembered tag is cleared so the
    /// next hit on the same surface sounds again.
    /// </summary>
    public int contacts = 0;
	// Use this for initialization
	void Awake () {
        aud = GetComponent<AudioSource>();
	}

   void OnCollisionEnter(Collision coll)
   {
        contacts += 1;

        float  rel_speed = coll.relativeVelocity.magnitude;

        if (!advansed){
            aud.pitch = Random.Range(0.8f, 1.2f);
            if (rel_speed < 7 && rel_speed > 1)
            {
                aud.PlayOneShot(hit_sounds[Random.Range(0, hit_sounds.Length)], 0.3f);
            }

            if (rel_speed >= 7)
            {
                aud.PlayOneShot(hit_sounds[Random.Range(0, hit_sounds.Length)], 1f);
            }
        }
        else{
            if (coll.contacts[0].otherCollider.tag != cur_tag)
            {
                cur_tag = coll.contacts[0].otherCollider.tag;
                aud.pitch = Random.Range(0.8f, 1f);
                if (rel_speed > 1 && rel_speed < 3)
                {
                    aud.PlayOneShot(hit_sounds[0], 0.1f);
                }

                if (rel_speed >= 3 && rel_speed < 10)
                {
                    gameObject.SendMessage("SayHit", SendMessageOptions.DontRequireReceiver);
                    aud.PlayOneShot(hit_sounds[1], 0.7f);
                }

                if (rel_speed >= 10)
                {
                    aud.PlayOneShot(hit_sounds[1], 1f);
                }
            }
        }
        
    }

   void OnCollisionExit(Collision coll)
   {
        contacts -= 1;
        if (contacts == 0){
            cur_tag = string.Empty;
        }
   }

}
