/*
 * Extension methods that apply one Animator call to every animator in an array, so a group of
 * animators can be driven by a single call. Each method walks the array in index order and passes
 * its arguments unchanged to the Animator method of the same name, with both string-name and hash
 * overloads. No state is kept between calls. An empty array does nothing, while a null array or a
 * null element throws when reached, leaving the earlier animators already changed.
 */
using UnityEngine;

public static class AnimatorBatch
{
    /// <summary>
    /// Defaults to layer -1 and normalizedTime 0, and every element gets exactly these values.
    /// </summary>
    public static void CrossFade(this Animator[] anims, string stateName, float transitionDuraiton, int layer = -1, float normalizedTime = 0){
        foreach (var anim in anims){
            anim.CrossFade(stateName, transitionDuraiton, layer, normalizedTime);
        }
    }
    
    /// <summary>
    /// Hash overload of the batch cross-fade, for hashes such as those from Animator.StringToHash,
    /// so the string is not hashed again on each animator.
    /// </summary>
    public static void CrossFade(this Animator[] anims, int stateNameHash, float transitionDuraiton, int layer = -1, float normalizedTime = 0){
        foreach (var anim in anims){
            anim.CrossFade(stateNameHash, transitionDuraiton, layer, normalizedTime);
        }
    }

    /// <summary>
    /// Unlike the CrossFade overloads above, the layer default here is 0 rather than -1, so calls
    /// that omit the layer pass layer 0 to each animator.
    /// </summary>
    public static void CrossFadeInFixedTime(this Animator[] anims, string stateName, float transitionDuration, int layer = 0, float normalizedTime = 0f){
        foreach (var anim in anims){
            anim.CrossFadeInFixedTime(stateName, transitionDuration, layer, normalizedTime);
        }
    }

    public static void CrossFadeInFixedTime(this Animator[] anims, int stateNameHash, float transitionDuration, int layer = 0, float normalizedTime = 0f){
        foreach (var anim in anims){
            anim.CrossFadeInFixedTime(stateNameHash, transitionDuration, layer, normalizedTime);
        }        
    }
    /// <summary>
    /// The Play overloads make the layer required; a normalizedTime of 0 starts the state at its
    /// beginning.
    /// </summary>
    public static void Play(this Animator[] anims, int stateNameHash, int layer, float normalizedTime = 0){
        foreach (var anim in anims){
            anim.Play(stateNameHash, layer, normalizedTime);
        }        
    }

    public static void Play(this Animator[] anims, string stateName, int layer, float normalizedTime = 0){
        foreach (var anim in anims){
            anim.Play(stateName, layer, normalizedTime);
        }        
    }

    /// <summary>
    /// fixedTime is given in seconds, not normalized time, and is passed as is.
    /// </summary>
    public static void PlayInFixedTime(this Animator[] anims, int stateNameHash, int layer, float fixedTime = 0){
        foreach (var anim in anims){
            anim.PlayInFixedTime(stateNameHash, layer, fixedTime);
        }
    }

    public static void PlayInFixedTime(this Animator[] anims, string stateName, int layer, float fixedTime = 0){
        foreach (var anim in anims){
            anim.PlayInFixedTime(stateName, layer, fixedTime);
        }
    }

    /// <summary>
    /// Clears the trigger on each animator, so a trigger that was set but not yet consumed does not
    /// fire later on any of them.
    /// </summary>
    public static void ResetTrigger(this Animator[] anims, string name){
        foreach (var anim in anims){
            anim.ResetTrigger(name);
        }
    }

    public static void ResetTrigger(this Animator[] anims, int id){
        foreach (var anim in anims){
            anim.ResetTrigger(id);
        }
    }

    /// <summary>
    /// Each parameter setter below writes the same value into every animator. The name and id
    /// overloads behave alike, the id being a parameter hash.
    /// </summary>
    public static void SetBool(this Animator[] anims, string name, bool value){
        foreach (var anim in anims){
            anim.SetBool(name, value);
        }
    }
    public static void SetBool(this Animator[] anims, int id, bool value){
        foreach (var anim in anims){
            anim.SetBool(id, value);
        }
    }
    public static void SetFloat(this Animator[] anims, string name, float value){
        foreach (var anim in anims){
            anim.SetFloat(name, value);
        }        
    }
    public static void SetFloat(this Animator[] anims, int id, float value){
        foreach (var anim in anims){
            anim.SetFloat(id, value);
        }        
    }
    public static void SetInteger(this Animator[] anims, string name, int value){
        foreach (var anim in anims){
            anim.SetInteger(name, value);
        }        
    }
    public static void SetInteger(this Animator[] anims, int id, int value){
        foreach (var anim in anims){
            anim.SetInteger(id, value);
        }        
    }
    /// <summary>
    /// Fires the trigger on all animators at once; the ResetTrigger overloads above cancel it on
    /// all of them.
    /// </summary>
    public static void SetTrigger(this Animator[] anims, string name){
        foreach (var anim in anims){
            anim.SetTrigger(name);
        }        
    }
    public static void SetTrigger(this Animator[] anims, int id){
        foreach (var anim in anims){
            anim.SetTrigger(id);
        }        
    }
}
