/*
 * Places an invisible button that plays the no-reaction sound over an existing button's area.
 */
using UnityEngine;

public class AppUINoreactionButton : aeBase
{
    public const string NO_REACTION_SOUND = "se_noreaction";
    public const string DUMMY_BUTTON_NAME = "__dummy_button";
    /// <summary>
    /// The dummy is parented under trans at zero offset and unit scale, and copies the original's
    /// trigger and collider box so that it catches the same presses. Each call adds another dummy
    /// child.
    /// </summary>
    public static void Create(Transform trans, BoxCollider collider_origin, aeUIButtonComponent button_origin)
    {
        GameObject dummy_obj = aeGameObject.Create(DUMMY_BUTTON_NAME);
        Transform dummy_pos = dummy_obj.transform;
        dummy_pos.parent = trans;
        dummy_pos.localPosition = Vector3.zero;
        dummy_pos.localScale = Vector3.one;

        aeUIButtonComponent new_button = aeGameObject.AddComponent<aeUIButtonComponent>(dummy_obj);
        BoxCollider new_collider = aeGameObject.GetComponent<BoxCollider>(dummy_obj);
        if (new_collider == null)
        {
            new_collider = aeGameObject.AddComponent<BoxCollider>(dummy_obj);
        }
        aeUIPlaySoundComponent aePlaySound = aeGameObject.AddComponent<aeUIPlaySoundComponent>(dummy_obj);

        new_button.TRIGGER = button_origin.TRIGGER;
        new_collider.center = collider_origin.center;
        new_collider.size = collider_origin.size;

        aePlaySound.SOUND_ID = NO_REACTION_SOUND;
    }
}
