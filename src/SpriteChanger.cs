/*
 * On Awake, plays one animation state picked at random from ani_names on the attached Animator.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI; 

public class SpriteChanger : MonoBehaviour
{
    [SerializeField]
    public List<string> ani_names = new List<string>();
    private void Awake()
    {
        Animator a = gameObject.GetComponent<Animator>();
        if(a != null && ani_names.Count > 0)
        {
            a.Play(ani_names[UnityEngine.Random.Range(0,ani_names.Count)]); 
        }
    }

}
