/*
 * Applies a plain-text settings file to a prefab hierarchy. The file is split into blocks that
 * each start with a "[Name]" line naming a GameObject. The next line names a component kind, and
 * "Key:Value" lines follow. PrefabSetting first re-resolves every material's shader, then for each
 * block adds and fills the requested component on every object with that name; UV animation blocks
 * work against the root so they can create their target object. Face animation is set up
 * afterwards because its controllers are the AppUVAnimeData components the first pass added.
 * GetFaceTexture reads the same file to gather the face textures from a bundle beforehand.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppAssetPrefabSetting
{
	/// <summary>
	/// Passing null for face_texture skips face animation setup entirely.
	/// </summary>
	public static void PrefabSetting(TextAsset setting_text, GameObject prefab, Texture2D[] face_texture = null)
	{
		// Shaders are reset before the null check, so a prefab without settings still gets its
		// shaders re-resolved.
		ResetShader(prefab);

		if (setting_text == null) {
			return;
		}

		var setting_list = CreateSettingList(setting_text);
		// The hierarchy is captured once, so objects created later by SetUVAnimeComponent are not
		// matched by later blocks in this loop.
		GameObject[] objects = aeGameObject.GetAllObjects(prefab).ToArray();
		if (setting_list != null) {
			foreach (List<string> setting in setting_list) {
				foreach (GameObject obj in objects) {
					// Every object sharing the block's name gets the component; each Set method
					// checks the block's kind line itself, so at most one of them acts per block.
					if (obj.name == setting[0]) {
						SetTagAndLayer(obj, setting.ToArray());
						SetBoxCollider(obj, setting.ToArray());
						SetRenderQueueComponent(obj, setting.ToArray());
						SetBillbordComponent(obj, setting.ToArray());
						SetSwingComponent(obj, setting.ToArray());
					}
				}
				// Called once per block, outside the object loop, because it finds or creates its
				// target by name itself.
				SetUVAnimeComponent(prefab, setting.ToArray());
			}
            if (face_texture != null) {
			    foreach (List<string> setting in setting_list) {
                    // Only the first AppFaceAnimation block is used, and the component goes on the
                    // root prefab rather than on the named object.
                    if (setting[1] == "AppFaceAnimation") {
                        SetFaceAnimeComponent(face_texture, prefab, prefab, setting.ToArray());
                        break;
                    }
                }
            }
		}
	}

	public static void ResetShader(GameObject prefab)
	{
		GameObject[] objects = aeGameObject.GetAllObjects(prefab).ToArray();
		foreach (GameObject obj in objects) {
			if(obj.renderer) {
				// sharedMaterials are edited in place, so every renderer using the same materials
				// sees the re-found shaders.
				Material[] mats = obj.renderer.sharedMaterials;
				for(int i=0; i<mats.Length; i++) {
					if(mats[i] && mats[i].shader) {
						// Looks up a shader by the same name, so the material is bound to the
						// shader available at runtime.
						mats[i].shader = Shader.Find(mats[i].shader.name);
					}
				}
			}
		}
	}

    public static Texture2D[] GetFaceTexture(AssetBundle bundle, TextAsset setting_text)
    {
		// setting_text must not be null here, since its text is read directly.
		var setting_list = CreateSettingList(setting_text);

        var textures = new List<Texture2D>();
        // Textures from all blocks are appended in block order and in the order blink, left eye,
        // right eye, brow, mouth; duplicates are kept.
        foreach (List<string> setting in setting_list) {
            string[] blink_texture = GetComponentsData(setting.ToArray(), "BlinkTexture");
            if (blink_texture.Length > 0) {
                textures.AddRange(GetTextures(bundle, blink_texture));
            }

            string[] left_eye_texture = GetComponentsData(setting.ToArray(), "LeftEyeTexture");
            if (left_eye_texture.Length > 0) {
                textures.AddRange(GetTextures(bundle, left_eye_texture));
            }

            string[] right_eye_texture = GetComponentsData(setting.ToArray(), "RightEyeTexture");
            if (right_eye_texture.Length > 0) {
                textures.AddRange(GetTextures(bundle, right_eye_texture));
            }

            string[] brow_texture = GetComponentsData(setting.ToArray(), "BrowTexture");
            if (brow_texture.Length > 0) {
                textures.AddRange(GetTextures(bundle, brow_texture));
            }

            string[] mouth_texture = GetComponentsData(setting.ToArray(), "MouthTexture");
            if (mouth_texture.Length > 0) {
                textures.AddRange(GetTextures(bundle, mouth_texture));
            }
        }

        return textures.ToArray();
    }

	// アプリオブジェクトインスペクタ付きを設定
	private static void SetTagAndLayer(GameObject obj, string[] list)
	{
		// Uses the first Tag: and Layer: lines of the block; the tag must be one defined in the
		// project.
		if (list[1] == "TagAndLayer") {
			obj.tag = GetComponentData(list, "Tag");
			obj.layer = LayerMask.NameToLayer(GetComponentData(list, "Layer"));
		}
	}
	private static void SetBoxCollider(GameObject obj, string[] list)
	{
		if (list[1] == "BoxCollider") {
			BoxCollider box_collider = obj.AddComponent<BoxCollider>();
			// Every key here is required: a missing key yields an empty string, which bool.Parse
			// and float.Parse reject with an exception. Invariant culture makes "0.5" parse the
			// same in any locale.
			box_collider.isTrigger = bool.Parse(GetComponentData(list, "IsTrigger"));
			box_collider.center = new Vector3() {
				x = float.Parse(GetComponentData(list, "CenterX"), System.Globalization.CultureInfo.InvariantCulture),
				y = float.Parse(GetComponentData(list, "CenterY"), System.Globalization.CultureInfo.InvariantCulture),
				z = float.Parse(GetComponentData(list, "CenterZ"), System.Globalization.CultureInfo.InvariantCulture)
			};
			box_collider.size = new Vector3() {
				x = float.Parse(GetComponentData(list, "SizeX"), System.Globalization.CultureInfo.InvariantCulture),
				y = float.Parse(GetComponentData(list, "SizeY"), System.Globalization.CultureInfo.InvariantCulture),
				z = float.Parse(GetComponentData(list, "SizeZ"), System.Globalization.CultureInfo.InvariantCulture)
			};
		}
	}
	private static void SetRenderQueueComponent(GameObject obj, string[] list)
	{
		if (list[1] == "AppRenderQueue") {
			var component = obj.AddComponent<AppRenderQueue>();
			string setting_type = GetComponentData(list, "SettingType");
			// SettingType is optional and must match an enum member name exactly; RenderQueue and
			// MaterialId are required integers.
			if (setting_type != string.Empty) {
				component.SETTING_TYPE = (AppRenderQueue.eSettingType)System.Enum.Parse(typeof(AppRenderQueue.eSettingType), setting_type);
			}
			component.RENDER_QUEUE = int.Parse(GetComponentData(list, "RenderQueue"));
			component.MATERIAL_ID = int.Parse(GetComponentData(list, "MaterialId"));
		}
	}
	private static void SetBillbordComponent(GameObject obj, string[] list)
	{
		if (list[1] == "AppBillBoard") {
			obj.AddComponent<AppBillBoard>();
		}
	}
	private static void SetHeadLookComponent(GameObject root_obj, GameObject obj, string[] list)
	{
		if (list[1] == "AppHeadLookController") {
			// Referenced joints are looked up by name anywhere under root_obj; a missing name
			// fails at .transform.
			GameObject[] objects = aeGameObject.GetAllObjects(root_obj).ToArray();
			var component = obj.AddComponent<AppHeadLookController>();
			component.headJoint = GetObject(objects, GetComponentData(list, "HeadJoint")).transform;

			List<AppHeadLookController.BendingData> bending_list = new List<AppHeadLookController.BendingData>();
			// AddbendingData lines only give the count; the i-th FirstTransform, LastTransform,
			// MaxAngleDifference and MaxBendingAngle lines form entry i, so each needs at least
			// that many lines.
			int bending_data_count = GetComponentsData(list, "AddbendingData").Length;
			for (int i=0; i<bending_data_count; i++) {
				AppHeadLookController.BendingData data = new AppHeadLookController.BendingData();
				data.firstTransform = GetObject(objects, GetComponentsData(list, "FirstTransform")[i]).transform;
				data.lastTransform = GetObject(objects, GetComponentsData(list, "LastTransform")[i]).transform;
				data.maxAngleDifference = float.Parse(GetComponentsData(list, "MaxAngleDifference")[i], System.Globalization.CultureInfo.InvariantCulture);
				data.maxBendingAngle = float.Parse(GetComponentsData(list, "MaxBendingAngle")[i], System.Globalization.CultureInfo.InvariantCulture);
				bending_list.Add(data);
			}
			component.bendingData = bending_list.ToArray();

			List<Transform> freeze_joint_list = new List<Transform>();
			// AddFreezeJoints lines likewise only give the count of FreezeJoint names to read in
			// order.
			int freeze_joint_count = GetComponentsData(list, "AddFreezeJoints").Length;
			for (int i=0; i<freeze_joint_count; i++) {
				freeze_joint_list.Add(GetObject(objects, GetComponentsData(list, "FreezeJoint")[i]).transform);
			}
			component.freezeJoints = freeze_joint_list.ToArray();
		}
	}
	private static void SetSwingComponent(GameObject obj, string[] list)
	{
		if (list[1] == "AppSwingJoint") {
			var component = obj.AddComponent<AppSwingJoint>();
			// All six values are required floats in invariant culture.
			component.BONE_AXIS.x = float.Parse(GetComponentData(list, "BoneAxisX"), System.Globalization.CultureInfo.InvariantCulture);
			component.BONE_AXIS.y = float.Parse(GetComponentData(list, "BoneAxisY"), System.Globalization.CultureInfo.InvariantCulture);
			component.BONE_AXIS.z = float.Parse(GetComponentData(list, "BoneAxisZ"), System.Globalization.CultureInfo.InvariantCulture);
			component.BONE_RADIUS = float.Parse(GetComponentData(list, "BoneRadius"), System.Globalization.CultureInfo.InvariantCulture);
			component.SPRING = float.Parse(GetComponentData(list, "Spring"), System.Globalization.CultureInfo.InvariantCulture);
			component.DAMPER = float.Parse(GetComponentData(list, "Damper"), System.Globalization.CultureInfo.InvariantCulture);
		}
	}
	private static void SetUVAnimeComponent(GameObject root_obj, string[] list)
	{
		// Both kinds share one setup path; AppUVAnimation also takes a Parameter string and is
		// used through its AppUVAnimeData type.
		if (list[1] == "AppUVAnimation" || list[1] == "AppUVAnimeData") {
			GameObject[] objects = aeGameObject.GetAllObjects(root_obj).ToArray();
			GameObject create_target = GetObject(objects, list[0]);
			// If no object has the block's name, one is created and parented under the root.
			if (!create_target) {
				create_target = aeGameObject.Create(list[0]);
				aeGameObject.AddChild(root_obj, create_target);
			}
			AppUVAnimeData component;
			if (list[1] == "AppUVAnimation") {
				AppUVAnimation target = create_target.AddComponent<AppUVAnimation>();
				target.PARAMETER = GetComponentData(list, "Parameter");
				component = target as AppUVAnimeData;
			} else {
				component = create_target.AddComponent<AppUVAnimeData>();
			}
			// Target is looked up in the snapshot taken above, so it cannot be the object just
			// created; an unknown name gives null.
			component.TARGET_OBJECT = GetObject(objects, GetComponentData(list, "Target"));
			string pos_x = GetComponentData(list, "PosX");
			string pos_y = GetComponentData(list, "PosY");
			string pos_z = GetComponentData(list, "PosZ");
			// The local position is set only when all three values exist; an unparseable one stays
			// 0, since TryParse writes 0 on failure.
			if (pos_x != string.Empty && pos_y != string.Empty && pos_z != string.Empty) {
				Vector3 create_target_pos = Vector3.zero;
				float.TryParse(pos_x, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out create_target_pos.x);
				float.TryParse(pos_y, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out create_target_pos.y);
				float.TryParse(pos_z, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out create_target_pos.z);
				component.transform.localPosition = create_target_pos;
			}
			// OffsetX and OffsetY are required; SetDefPos runs only after position and offset are
			// assigned.
			component.OFFSET_CELL.x = float.Parse(GetComponentData(list, "OffsetX"), System.Globalization.CultureInfo.InvariantCulture);
			component.OFFSET_CELL.y = float.Parse(GetComponentData(list, "OffsetY"), System.Globalization.CultureInfo.InvariantCulture);
			component.SetDefPos();
		}
	}
	private static void SetFaceAnimeComponent(AssetBundle bundle, GameObject root_obj, GameObject obj, string[] list)
	{
		AppFaceAnimation component = GetFaceAnimeComponent(root_obj, obj, list);
		// Each texture kind is loaded by name from the bundle; a kind with no lines leaves a null
		// array.
		component.FACE_TEXTURE.blink = GetTextures(bundle, GetComponentsData(list, "BlinkTexture"));
		component.FACE_TEXTURE.left_eye = GetTextures(bundle, GetComponentsData(list, "LeftEyeTexture"));
		component.FACE_TEXTURE.right_eye = GetTextures(bundle, GetComponentsData(list, "RightEyeTexture"));
		component.FACE_TEXTURE.brow = GetTextures(bundle, GetComponentsData(list, "BrowTexture"));
		component.FACE_TEXTURE.mouth = GetTextures(bundle, GetComponentsData(list, "MouthTexture"));
	}
	private static void SetFaceAnimeComponent(Texture2D[] face_texture, GameObject root_obj, GameObject obj, string[] list)
	{
		AppFaceAnimation component = GetFaceAnimeComponent(root_obj, obj, list);
		// Same as the bundle overload, but names are matched against textures already gathered by
		// GetFaceTexture.
		component.FACE_TEXTURE.blink = GetTextures(face_texture, GetComponentsData(list, "BlinkTexture"));
		component.FACE_TEXTURE.left_eye = GetTextures(face_texture, GetComponentsData(list, "LeftEyeTexture"));
		component.FACE_TEXTURE.right_eye = GetTextures(face_texture, GetComponentsData(list, "RightEyeTexture"));
		component.FACE_TEXTURE.brow = GetTextures(face_texture, GetComponentsData(list, "BrowTexture"));
		component.FACE_TEXTURE.mouth = GetTextures(face_texture, GetComponentsData(list, "MouthTexture"));
	}
	private static AppFaceAnimation GetFaceAnimeComponent(GameObject root_obj, GameObject obj, string[] list)
	{
		GameObject[] objects = aeGameObject.GetAllObjects(root_obj).ToArray();

		AppFaceAnimation component = obj.AddComponent<AppFaceAnimation>();

		// Each controller is optional; the named object must already carry AppUVAnimeData,
		// otherwise the slot is set to null.
		string left_blink = GetComponentData(list, "LeftBlinkController");
		if (left_blink != string.Empty) {
			component.FACE_CONTROLLER.left_blink = GetFaceControllerSetting(root_obj, objects, left_blink);
		}
		string right_blink = GetComponentData(list, "RightBlinkController");
		if (right_blink != string.Empty) {
			component.FACE_CONTROLLER.right_blink = GetFaceControllerSetting(root_obj, objects, right_blink);
		}
		string left_eye = GetComponentData(list, "LeftEyeController");
		if (left_eye != string.Empty) {
			component.FACE_CONTROLLER.left_eye = GetFaceControllerSetting(root_obj, objects, left_eye);
		}
		string right_eye = GetComponentData(list, "RightEyeController");
		if (right_eye != string.Empty) {
			component.FACE_CONTROLLER.right_eye = GetFaceControllerSetting(root_obj, objects, right_eye);
		}
		string brow = GetComponentData(list, "BrowController");
		if (brow != string.Empty) {
			component.FACE_CONTROLLER.brow = GetFaceControllerSetting(root_obj, objects, brow);
		}
		string mouth = GetComponentData(list, "MouthController");
		if (mouth != string.Empty) {
			component.FACE_CONTROLLER.mouth = GetFaceControllerSetting(root_obj, objects, mouth);
		}
		string cheek = GetComponentData(list, "CheekController");
		if (cheek != string.Empty) {
			component.FACE_CONTROLLER.cheek = GetFaceControllerSetting(root_obj, objects, cheek);
		}

		// An eye transform is found by name or, failing that, created under "bn_head"; its
		// position defaults to zero unless all three axes are given.
		string left_eye_transform = GetComponentData(list, "LeftEyeTransform");
		if (left_eye_transform != string.Empty) {
			string left_pos_x = GetComponentData(list, "LeftEyePosX");
			string left_pos_y = GetComponentData(list, "LeftEyePosY");
			string left_pos_z = GetComponentData(list, "LeftEyePosZ");
			Vector3 left_pos = Vector3.zero;
			if (left_pos_x != string.Empty && left_pos_y != string.Empty && left_pos_z != string.Empty) {
				float.TryParse(left_pos_x, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out left_pos.x);
				float.TryParse(left_pos_y, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out left_pos.y);
				float.TryParse(left_pos_z, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out left_pos.z);
			}
			component.EYE_TRANSFORM.left = GetEyeTransform(root_obj, objects, left_eye_transform, left_pos);
		}
		string right_eye_transform = GetComponentData(list, "RightEyeTransform");
		if (right_eye_transform != string.Empty) {
			string right_pos_x = GetComponentData(list, "RightEyePosX");
			string right_pos_y = GetComponentData(list, "RightEyePosY");
			string right_pos_z = GetComponentData(list, "RightEyePosZ");
			Vector3 right_pos = Vector3.zero;
			if (right_pos_x != string.Empty && right_pos_y != string.Empty && right_pos_z != string.Empty) {
				float.TryParse(right_pos_x, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out right_pos.x);
				float.TryParse(right_pos_y, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out right_pos.y);
				float.TryParse(right_pos_z, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out right_pos.z);
			}
			component.EYE_TRANSFORM.right = GetEyeTransform(root_obj, objects, right_eye_transform, right_pos);
		}

		return component;
	}

	private static AppUVAnimeData GetFaceControllerSetting(GameObject root_obj, GameObject[] all_objects, string obj_name)
	{
		GameObject find_object = GetObject(all_objects, obj_name);
		if (find_object) {
			// Returns null both when the object is absent and when it lacks the component.
			return find_object.GetComponent<AppUVAnimeData>();
		}
		return null;
	}
	private static Transform GetEyeTransform(GameObject root_obj, GameObject[] all_objects, string obj_name, Vector3 pos)
	{
		GameObject find_object = GetObject(all_objects, obj_name);
		if (find_object) {
			return find_object.transform;
		}
		// The fallback creates a child of the head bone at the given local position, so the eye
		// follows the head.
		GameObject head = GetObject(all_objects, "bn_head");
		if (head) {
			find_object = aeGameObject.Create(obj_name);
			aeGameObject.AddChild(head, find_object);
			find_object.transform.localPosition = pos;
			return find_object.transform;
		}
		// Null when neither the named object nor "bn_head" exists.
		return null;
	}
	private static List<List<string>> CreateSettingList(AssetBundle asset_bundle, string prefab_name)
	{
		// Null unless the main asset is a TextAsset and prefab_name loads as a GameObject.
		if (!(asset_bundle.mainAsset is TextAsset) || !(asset_bundle.Load(prefab_name) is GameObject)) {
			return null;
		}
		TextAsset setting_text = asset_bundle.mainAsset as TextAsset;
		return CreateSettingList(setting_text);
	}
	private static List<List<string>> CreateSettingList(TextAsset setting_text)
	{
		List<List<string>> setting_list = new List<List<string>>();
		List<string> setting = new List<string>();

		//改行コード統一
		string text = setting_text.text.Replace("\n", "\r\n").Replace("\r\r", "\r");
		string[] strTmp = text.Split(new string[] {System.Environment.NewLine}, System.StringSplitOptions.None);

		for(int i=0; i<strTmp.Length; i++) {
			//trim
			string strLine = strTmp[i].Trim();
			if (strLine == string.Empty) {
				continue;
			}
			// A line containing "[Name]" anywhere starts a new block; the text after the first ']'
			// is the name, e.g. "[Name] bn_hair" gives "bn_hair". Lines before the first such line
			// form their own block.
			if (strLine.IndexOf("[Name]") >= 0) {
				if (setting.Count > 0) {
					List<string> data = new List<string>();
					// The finished block is copied because setting is cleared and reused for the
					// next one.
					data.AddRange(setting.ToArray());
					setting_list.Add (data);
				}
				setting.Clear();
				setting.Capacity = 0;
				setting.Add (strLine.Split(']')[1].Trim());
			} else {
				setting.Add (strLine);
			}
		}
		// Flushes the final block, which has no following "[Name]" line to trigger it.
		if (setting.Count > 0) {
			List<string> data = new List<string>();
			data.AddRange(setting.ToArray());
			setting_list.Add (data);
		}

		return setting_list;
	}

	private static string GetComponentData(string[] list, string type)
	{
		// Returns the first value for the key, trimmed, or an empty string when the key is absent.
		if (GetComponentsData(list, type).Length > 0) {
			return GetComponentsData(list, type)[0].Trim();
		}
		return string.Empty;
	}
	private static string[] GetComponentsData(string[] list, string type)
	{
		List<string> out_list = new List<string>();
		for (int i=0; i<list.Length; i++) {
			string[] strTmp = list[i].Split(':');
			// Only lines with exactly one colon count, and the key must match exactly; e.g.
			// "CenterX: 0.5" gives "0.5", while a value containing a colon is ignored.
			if (strTmp.Length == 2 && strTmp[0] == type) {
				out_list.Add(strTmp[1].Trim());
			}
		}
		return out_list.ToArray();
	}

	private static GameObject GetObject(GameObject[] objects, string name)
	{
		for (int i=0; i<objects.Length; i++) {
			// The first object with the name, in hierarchy order, wins.
			if (objects[i].name == name) {
				return objects[i];
			}
		}
		return null;
	}

	private static Texture2D[] GetTextures(AssetBundle bundle, string[] names)
	{
		// No names gives null rather than an empty array; a missing or non-texture asset leaves a
		// null entry.
		if (names.Length > 0) {
			Texture2D[] textures = new Texture2D[names.Length];
			for (int i=0; i<textures.Length; i++) {
				textures[i] = bundle.Load(names[i]) as Texture2D;
			}
			return textures;
		}
		return null;
	}
    private static Texture2D[] GetTextures(Texture2D[] face_texture, string[] names)
    {
		if (names.Length > 0) {
			Texture2D[] textures = new Texture2D[names.Length];
			for (int i=0; i<textures.Length; i++) {
                // If several textures share a name, the last one wins; no match leaves a null
                // entry.
                foreach (Texture2D texture in face_texture) {
                    if (texture.name == names[i]) {
                        textures[i] = texture;
                    }
                }
			}
			return textures;
		}
		return null;
    }
}
