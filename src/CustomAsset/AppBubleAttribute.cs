/*
 * Scriptable asset holding named bubble attributes, each with a power multiplier, in an array of
 * four slots.
 */
using UnityEngine;

public class AppBubleAttribute : ScriptableObject
{
    public static string SAVE_PATH = "Data/Buble/Attribute/";
    public static string SAVE_FILE_NAME = "Attribute";

    [System.Serializable]
    public class Attribute
    {
        public string m_BubleAttributeName = string.Empty;
        public float m_PowerScale = 1f;
    }

    public Attribute[] m_AttributeList = new Attribute[4];
}
