/*
 * Adjusts child positions and registers children with a scroll view on the same object. On every
 * enable, each configured target gets one of two Y positions depending on
 * AppMasterConfig.IsInreview(), and the scroll view is switched on. On Start, all children except
 * the scroll view's own helper object are added as view objects and shifted to offset the scroll
 * margins. The component then disables itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AppUIEtcContentsContentsObject : aeMonoBehaviourBase {

    [Serializable]
    public class AppleReviewPosition
    {
        public float IN_REVIEW_Y;
        public float NO_IN_REVIEW_Y;
        public Transform TARGET;
    }
    public AppleReviewPosition[] REVIEW_POSITIONS;

    private void OnEnable()
    {
        if(REVIEW_POSITIONS != null)
        {
            for (int i = 0; i < REVIEW_POSITIONS.Length; i++)
            {
                // Only Y changes; X and Z of the target's local position are kept.
                Vector3 pos = REVIEW_POSITIONS[i].TARGET.localPosition;
                pos.y = AppMasterConfig.IsInreview() ? REVIEW_POSITIONS[i].IN_REVIEW_Y : REVIEW_POSITIONS[i].NO_IN_REVIEW_Y;
                REVIEW_POSITIONS[i].TARGET.localPosition = pos;
            }
        }
        aeUIScrollViewComponent scroll = aeGameObject.GetComponent<aeUIScrollViewComponent>(gameObject);
        scroll.enabled = true;

    }

    private void Start()
    {
        aeUIScrollViewComponent scroll = aeGameObject.GetComponent<aeUIScrollViewComponent>(gameObject);
        List<GameObject> target_list = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            // The scroll component's own child is excluded so that it is not registered as content
            // or shifted.
            if (child.name == "__aeScrollObject")
                continue;

            target_list.Add(child);
        }

        for(int i = 0; i < target_list.Count; i++)
        {
            scroll.AddViewObject(target_list[i]);
            Transform mytran = target_list[i].transform;
            Vector3 local_pos = mytran.localPosition;
            // Centers content inside uneven margins: with DOWN_DIFFERENCE 20 and TOP_DIFFERENCE
            // 10, y rises by 10 - 5 = 5.
            local_pos.y += scroll.DOWN_DIFFERENCE /2 - scroll.TOP_DIFFERENCE / 2;
            local_pos.x += scroll.LEFT_DIFFERENCE / 2 - scroll.RIGHT_DIFFERENCE / 2;
            mytran.localPosition = local_pos;
        }
        // Start runs once per component lifetime, so the offsets are applied once; a later
        // re-enable runs OnEnable only.
        enabled = false;
    }
}
