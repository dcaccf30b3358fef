/*
 * Lets the user type up to 100 characters but trims the value to the characterLimit set on the
 * component whenever the text is submitted or the field loses focus.
 */
using UnityEngine;

public class AppUIInputLimit : UIInput {

    private const int MAX_LIMIT = 100;

    private int m_limit = 0;

    /// <summary>
    /// The configured limit must be read before characterLimit is raised, or it would be lost.
    /// </summary>
    private void Awake()
    {
        m_limit = characterLimit;
        characterLimit = MAX_LIMIT;
        EventDelegate.Add(onSubmit, onSubmitEvent);
    }

    public void onSubmitEvent()
    {
        if(value.Length > m_limit)
        {
            value = value.Remove(m_limit);
        }
    }

    protected override void OnSelect(bool isSelected)
    {
        base.OnSelect(isSelected);
        if (!isSelected && value.Length > m_limit)
        {
            value = value.Remove(m_limit);
        }
    }
}
