/*
 * Assigns a string ID to the object. A non-empty argument is taken as is, and an empty one is
 * replaced by a random ten-character letter-and-digit string that no active obj_id already holds.
 */
using UnityEngine;

public class obj_id : MonoBehaviour {

    public string id;

    public void SetID(string i){
        
        if (i == string.Empty){
          
            string rand_id = this.GenerateID();
            // Draws again until CheckID finds no live obj_id carrying the candidate.
            while(CheckID(rand_id)){ rand_id = GenerateID(); }
            id = rand_id;
        }
        else{
            id = i;
        }

    }

    private bool CheckID(string id){
        obj_id[] ob = GameObject.FindObjectsOfType<obj_id>();
        for(int i = 0; i < ob.Length; i++){
            if (ob[i].id == id){
                return true;
            } 
        }
        return false;
    }

    private string GenerateID() {
        string allowed_chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        char[] chars = new char[10];
        System.Random rnd = new System.Random();
        for (int i = 0; i < chars.Length; i++){
            chars[i] = allowed_chars[rnd.Next(allowed_chars.Length)];
        }

        return new string(chars);
    }


}
