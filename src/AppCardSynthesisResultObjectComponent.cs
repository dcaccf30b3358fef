/*
 * Builds the base card and a grid of material card icons under this object from two prefabs, and
 * starts loading their card images. Update watches the loads and, once no image is still loading,
 * hides the material objects and marks creation done, which IsCreated reports. Create must run
 * before the first Update, because Update reads the image references it fills. The getters hand
 * the spawned objects and the base card animation to other code, and OnDestroy deletes the spawned
 * objects.
 */
using UnityEngine;

/// <summary>
/// 合成時／進化時のゲージと他のオブジェクトなのを合成した物の管理
/// </summary>
public class AppCardSynthesisResultObjectComponent : aeMonoBehaviourBase
{
	//生成対象
	protected const string MATERIALS_PREFAB_PATH = "2D/UI/Prefab/UIP_SynthsisMaterials";
	protected const string BASE_PREFAB_PATH = "2D/UI/Prefab/UIP_SynthsisBase";

	//カードの中央の座標
	public Vector2 BASE_CARD_POSITION;
	//素材カードの中央最初の座標(初期表示絶対地点に置くよ)
	public Vector2 MATERIAL_CARD_START_POSITION;
	//素材カードの間隔
	public float MATERIAL_CARD_SPACE_VERTICAL;
	/// <summary>
	/// Each horizontal step is the icon width plus this spacing, and each vertical step is the icon
	/// height plus the vertical spacing.
	/// </summary>
	public float MATERIAL_CARD_SPACE_HORIZONAL;

	//アタッチしたprefabを入れる場所
	protected GameObject m_base_card_object;
	//素材カードのprefabを入れるとこ
	protected GameObject[] m_material_card_object;

	//基本カードの独自描画情報
	protected AppUITextureComponent m_base_card_image;
	//素材カードの独自描画情報
	protected AppUITextureComponent[] m_material_card_image;
	//基本カードのアニメーションも保持させておきましょう
	protected Animation m_base_card_animation;

	//中でエラーが起こった時用の緊急コードみたいなもん
	protected aeFlag m_flag = new aeFlag();

	//オブジェクト配置用の布陣数値なのです
	protected enum eFlag
	{
		/// <summary>
		/// Cleared in Create and set by Update once every image has left LoadWait.
		/// </summary>
		Created,
	}
	/// <summary>
	/// These names are used as keys into the base prefab's item table.
	/// </summary>
	protected enum eBaseCardObject
	{
		Card,
		Flame,
		Animation,
	}


	public AppCardSynthesisResultObjectComponent(){ }

	//初期化
	public virtual void Create( AppUserCard base_card, AppUserCard[] material_card_list )
	{
		//初期化
		m_flag.Off((int)eFlag.Created);

		//------[基本カードの具現化]

		//具現化を行います
		m_base_card_object = aeResource.Load<GameObject>(BASE_PREFAB_PATH, true);
		aeGameObject.AddChild(gameObject, m_base_card_object);

		Transform trans = m_base_card_object.transform;
		trans.localPosition = BASE_CARD_POSITION;
		trans.localScale = Vector3.one;

		AppItemTableComponent item = aeGameObject.GetComponent<AppItemTableComponent>(m_base_card_object);

		//独自の描画情報を貰う打ち用
		UISprite base_flame = aeGameObject.GetComponent<UISprite>(item.GetObjectFromKey(eBaseCardObject.Flame.ToString()));

		//基本カードの描画情報を入れます
		m_base_card_image = aeGameObject.GetComponent<AppUITextureComponent>(item.GetObjectFromKey(eBaseCardObject.Card.ToString()));
		m_base_card_image.ChangeImage(AppItemCategory.eItemCategoryID.Card, base_card.GetMasterID(), null);
		// The frame sprite name comes from the rarity value's enum name in
		// AppSkillDataHelper.eReality.
		base_flame.spriteName = "Flame_" + ((AppSkillDataHelper.eReality)base_card.GetRarity()).ToString();

		//このオブジェクトに持たせているアニメーションも参照しよう(script的な事がしたいべ)
		m_base_card_animation = aeGameObject.GetComponent<Animation>(item.GetObjectFromKey(eBaseCardObject.Animation.ToString()));

		//------[素材カードの具現化]

		//素材カードの実態を作る
		m_material_card_object = new GameObject[material_card_list.Length];
		//素材カードの描画情報を記録しておく
		m_material_card_image = new AppUITextureComponent[material_card_list.Length];

		//素材カードの配置座標を決める
		Vector2[] show_positions = GetShowPositions(material_card_list.Length);

		//配置用prefabを流し込む
		GameObject base_material_card = aeResource.Load<GameObject>(MATERIALS_PREFAB_PATH);

		// Each material is a copy of the loaded prefab, parented here and placed at the grid
		// position with the same index.
		for (int i = 0; i < m_material_card_object.Length; i++)
		{
			//Materialを必要な分具現化させます
			m_material_card_object[i] = aeGameObject.Copy<GameObject>(base_material_card);
			aeGameObject.AddChild(gameObject, m_material_card_object[i]);
			//中心と素材カードの土台のサイズを定める
			trans = m_material_card_object[i].transform;
			trans.localScale = Vector3.one;
			trans.localPosition = show_positions[i];

			item = aeGameObject.GetComponent<AppItemTableComponent>(m_material_card_object[i]);

			//Materialに素材カードの情報を流し込む
			m_material_card_image[i] = AppUITextureComponent.ChangeObjectImage(
				item.GetObjectFromIndex(0), //今はこれで行こうｗ
				AppItemCategory.eItemCategoryID.Card,
				material_card_list[i].GetMasterID(),
				AppCardAssetManager.eCardSize.Icon,
				null);
		}
	}

	//読み込み完了を監視する
	protected void Update()
	{
		//aUnityにて作られたobjectが動きを終えるか素材カードの操作が無ければ下記に行かない
		if (!m_flag.IsOn((int)eFlag.Created))
		{
			//基本カードのAppUITextureComponentがアレしてなけりゃオーケー
			if (m_base_card_image.GetStatus() == AppUITextureComponent.eStatus.LoadWait)
				return;

			//素材カード分のAppUITextureComponentがアレされてなければオーケー
			for (int i = 0; i < m_material_card_image.Length; i++)
			{
				// If any material image is still loading, the method returns and the check repeats
				// on the next frame.
				if (m_material_card_image[i].GetStatus() == AppUITextureComponent.eStatus.LoadWait)
					return;
			}

			//出し切った素材カードオブジェクトが邪魔なので消しておく
			for (int i = 0; i < m_material_card_object.Length; i++)
			{
				// Once all images are loaded, the material objects are hidden until other code
				// activates them.
				m_material_card_object[i].SetActive(false);
			}

			//この関数以下に来ることはない 制作終了
			m_flag.On((int)eFlag.Created);
		}
	}

	//制作終了フラグ渡すマン
	public bool IsCreated()
	{
		return m_flag.IsOn((int)eFlag.Created);
	}

	//素材カードの表示座標を返す
	protected Vector2[] GetShowPositions(int count)
	{
		// The returned positions are offsets added to MATERIAL_CARD_START_POSITION, computed on a
		// five-column layout.
		Vector2[] positions = new Vector2[count];

		const int MATERIAL_COLOMN_COUNT = 5; //横列

		// With more than five cards, the top row takes half the count rounded down and the bottom
		// row takes the rest. Example: seven cards give three on top and four below.
		int min = count / 2; //1行目が埋まってる数
		float colomn_mater = AppCardAssetManager.ICON_IMAGE_SIZE.x + MATERIAL_CARD_SPACE_HORIZONAL;
		float row_mater = AppCardAssetManager.ICON_IMAGE_SIZE.y + MATERIAL_CARD_SPACE_VERTICAL;

		//最初の座標さえ計算してやればその後は進むだけ
		float x = 0;
		float y = 0;

		//もし動かす個体が5以下ならばそんまんま配置出来る
		//4以下ならば中心寄せでｗ

		if (count <= MATERIAL_COLOMN_COUNT)
		{
			//全部に対しsingle up
			x = (MATERIAL_COLOMN_COUNT - count) * colomn_mater / 2f; //空白などの区間 現在はcard分足されてます
			// A single row is lowered by half a row height. Example: three cards start at x = (5 -
			// 3) * step / 2, which is one full step.
			y = -row_mater / 2f;
			for (int i = 0; i < positions.Length; i++)
			{
				positions[i].x = x + MATERIAL_CARD_START_POSITION.x; //CENTER
				positions[i].y = y + MATERIAL_CARD_START_POSITION.y;
				//順々に+場所をズラしていきます
				x += colomn_mater;
			}
		}
		else
		{
			//上段
			x = (MATERIAL_COLOMN_COUNT - min) * colomn_mater / 2f; //空白などの区間 現在はcard分足されてます
			y = 0;
			for (int i = 0; i < min; i++)
			{
				positions[i].x = x + MATERIAL_CARD_START_POSITION.x;
				positions[i].y = y + MATERIAL_CARD_START_POSITION.y;
				x += colomn_mater;
			}

			//下段
			x = (MATERIAL_COLOMN_COUNT - (count % 2 == 1 ? min + 1 : min)) * colomn_mater / 2f; //空白などの区間 現在はcard分足されてます
			// The bottom row sits one full row below the top row, and is centred on its own count.
			// Example: four cards start at half a step.
			y = -row_mater;
			for (int i = min; i < positions.Length; i++)
			{
				positions[i].x = x + MATERIAL_CARD_START_POSITION.x;
				positions[i].y = y + MATERIAL_CARD_START_POSITION.y;
				//順々に+場所をズラしていきます
				x += colomn_mater;
			}
		}

		return positions;
	}

	//OnDestroyは継承先で呼ばなきゃらしいなのです
	public override void OnDestroy()
	{
		// The base cleanup runs first; then both the spawned base card and every material object
		// are deleted.
		base.OnDestroy();

		//オブジェクトを具現化させた実体ガベッジ
		if (m_base_card_object != null)
		{
			aeGameObject.Delete(m_base_card_object);
			m_base_card_object = null;
		}

		if (m_material_card_object != null)
		{
			for (int i = 0; i < m_material_card_object.Length; i++)
			{
				aeGameObject.Delete(m_material_card_object[i]);
			}
			m_material_card_object = null;
		}

		m_base_card_image = null;
		m_flag = null;

		m_base_card_animation = null;
	}

	//なんか見せて要求来てるけど
	//なぜか一緒に動かしたいので
	public GameObject GetBaseCardObject()
	{
		return m_base_card_object;
	}
	public Animation GetBaseCardAnimation()
	{
		return m_base_card_animation;
	}
	/// <summary>
	/// Returns the array itself, so callers see any change made through it.
	/// </summary>
	public GameObject[] GetMaterialCardObjects()
	{
		return m_material_card_object;
	}
}
