/*
 * Spawns copies of configured prefabs under their parent objects each time the sibling button
 * fires. The handler is registered on enable and removed on disable. Each copy is reset to unit
 * scale and zero local position, activated, has its show animation started if it has one, and is
 * optionally destroyed after LIFE_TIME.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(aeUIButtonComponent))]
public class AppUIGeneratorButtonComponent : aeMonoBehaviourBase {

    [Serializable]
    public class GenerateData
    {
        public GameObject PREFAB;
        public GameObject PARENT_OBJECT;
        public float LIFE_TIME;
    }
    public GenerateData[] GENERATE_DATA;
    private aeUIButtonComponent m_button;

    /// <summary>
    /// The button is looked up lazily, because OnEnable and OnDisable may each be the first to need
    /// it.
    /// </summary>
    private void OnEnable()
    {
        if(m_button == null)
        {
            m_button = aeGameObject.GetComponent<aeUIButtonComponent>(gameObject);
        }
        m_button.RegistrButtonActionEvent(OnButtonAction);
    }
    private void OnDisable()
    {
        if (m_button == null)
        {
            m_button = aeGameObject.GetComponent<aeUIButtonComponent>(gameObject);
        }
        m_button.DeleteButtonActionEvent(OnButtonAction);
    }
    private void OnButtonAction(aeUIButtonComponent button)
    {
        if (GENERATE_DATA != null)
        {
            for (int i = 0; i < GENERATE_DATA.Length; i++)
            {
                // The template is kept inactive, so only the copies appear; each copy is activated
                // explicitly below.
                if (GENERATE_DATA[i].PREFAB.activeSelf)
                {
                    GENERATE_DATA[i].PREFAB.SetActive(false);
                }

                // A copy taken from an inactive template starts inactive, so its local transform
                // is set before it becomes visible.
                GameObject copy = aeGameObject.Copy<GameObject>(GENERATE_DATA[i].PREFAB);
                aeGameObject.AddChild(GENERATE_DATA[i].PARENT_OBJECT, copy);
                copy.transform.localScale = Vector3.one;
                copy.transform.localPosition = Vector3.zero;
                copy.SetActive(true);

                aeUIAnimationComponent animation = aeGameObject.GetComponent<aeUIAnimationComponent>(copy);
                if (animation != null)
                {
                    animation.SetActiveAnimation(true, null);
                }

                // A LIFE_TIME of -1 keeps the copy until something else removes it.
                if (GENERATE_DATA[i].LIFE_TIME != -1)
                {
                    aeGameObject.Delete(copy, GENERATE_DATA[i].LIFE_TIME);
                }
            }
        }
    }
}
