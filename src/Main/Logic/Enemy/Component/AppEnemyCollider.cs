/*
 * Gives an enemy a trigger sphere that reports overlaps with bubbles. EnemyColliderSetting puts
 * this component, a SphereCollider and a fully constrained Rigidbody on the enemy's skinned mesh
 * object. It then hands the component to the controller and stores it in AppEnemyComponent.
 * OnTriggerEnter invokes the hit delegate for any collider that carries AppBaseBuble.
 */
using UnityEngine;

/// <summary>
/// Adding this component also adds a SphereCollider, so the lookups in Awake and
/// EnemyColliderSetting find one already there.
/// </summary>
[RequireComponent(typeof(SphereCollider))]
public class AppEnemyCollider : aeMonoBehaviourBase {
    private const float COLLIDER_RESIZE_SCALE = 1.0f;
    // 当たり判定コンポーネント
    protected SphereCollider m_collider = null;

    protected AppBaseEnemyController.OnBubleHitDelegate m_hit_callback = null;



    public AppEnemyCollider()
    {
    }


    private void Awake()
    {

        // コリダー コンポーネント自身に追加
        m_collider = aeGameObject.GetComponent<SphereCollider>(gameObject);
        if (m_collider == null)
        {
            m_collider = aeGameObject.AddComponent<SphereCollider>(gameObject);
        }

        // A scale of 1.0 leaves the radius unchanged.
        m_collider.radius *= COLLIDER_RESIZE_SCALE;
    }

    /// <summary>
    /// キャラコライダーの基本情報を追加
    /// </summary>
    public static void EnemyColliderSetting(AppBaseEnemyController controller, AppEnemyComponent enemy_object, Transform camera_transform)
    {
        SkinnedMeshRenderer renderer = enemy_object.GetSkinnedMeshRenderer();
        // Falls back to the enemy's own object when there is no skinned mesh renderer.
        GameObject renderer_object = renderer!=null ? renderer.gameObject: enemy_object.gameObject;

        

        AppEnemyCollider enemy_collider_object = renderer_object.GetComponent<AppEnemyCollider>();

        if (enemy_collider_object == null)
        {
            enemy_collider_object = renderer_object.AddComponent<AppEnemyCollider>();
        }


        AppEnemyCollider[] character_collider = new AppEnemyCollider[] { 
        	enemy_collider_object
        };

        SphereCollider collider = renderer_object.GetComponent<SphereCollider>();

        if (collider == null)
        {
            collider = renderer_object.AddComponent<SphereCollider>();
        }
        // The center is reset to the object's origin, and SetCollider then makes the sphere a
        // trigger.
        collider.enabled = true;
        collider.center = Vector3.zero;
        character_collider[0].SetCollider(collider);

        // コンポーネントにコライダー コンポーネントを追加
        foreach (AppEnemyCollider col in character_collider)
        {
            // 球コンポーネントにバブルとの当たり判定を登録する
            controller.SetHitBubleCallBack(col);

            // 物理シミュレーションを登録
            if (col.gameObject.rigidbody == null)
            {
                col.gameObject.AddComponent<Rigidbody>();
            }

            // Unity raises trigger events only when a Rigidbody is involved. Freezing all axes
            // keeps physics from moving the enemy, and continuous dynamic detection suits contacts
            // with fast-moving objects.
            col.gameObject.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            col.gameObject.rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        }

        enemy_object.SetEnemyColliderList(character_collider);
    }

    // コリダー コンポーネント自身に追加
    public void SetCollider(SphereCollider collider)
    {
        m_collider = collider;
        m_collider.isTrigger = true;
    }

    // 何かに衝突
    private void OnTriggerEnter(Collider other)
    {
        // Only contacts with objects that carry AppBaseBuble reach the callback, and only while a
        // delegate is set.
        AppBaseBuble buble = aeGameObject.GetComponent<AppBaseBuble>(other.gameObject);
        // バブルに衝突？
        if (buble != null && m_hit_callback != null)
        {
            m_hit_callback(this, buble);
        }
    }

    // バブルとの当たり判定のコールバック関数を設定
    public void SetBubleHitCallBack(AppBaseEnemyController.OnBubleHitDelegate hit_callback)
    {
        m_hit_callback = hit_callback;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // Cleared so that no hit is reported after destruction.
        m_hit_callback = null;
    }

    public float GetColliderRadius()
    {
        return m_collider.radius;
    }

}
