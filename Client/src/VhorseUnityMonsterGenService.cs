/*
 * Builds the in-game horse models and the riders seated on them, and finds, swaps and sets up the
 * world monsters that carry them. The horse art is requested asynchronously; OnDownloadHorse
 * stores the loaded object on the generation data and hands it on to AfterLoadArtInstance.
 * SetupWorldMonster wraps the art in a uniquely named root and renames it "RenderObject", the name
 * that ReplaceAvatar later looks up. FinalizeMonster colours, shapes and scales the horse, and
 * when the horse is the one being ridden it spawns a rider and calls FinalizeAvatar to dress it.
 * The static rand field is shared by every call that needs a random number, except SetupExtraData,
 * which uses its own local generator.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
public class VhorseUnityMonsterGenService : UnityMonsterGenService
{
	public const int BlendShapeCount = 4;
	/// <summary>
	/// Shared generator used for unique root-object names in SetupWorldMonster and for random
	/// texture ids in FinalizeMonster.
	/// </summary>
	public static MyRandom rand = new MyRandom();
	public VhorseUnityMonsterGenService()
	{
	}

	/// <summary>
	/// Linear search of the game data's skin types by NameId. When nothing matches, it returns a
	/// fresh SkinType rather than null, so callers can read its fields without a null check and
	/// treat a zero Id as "not set".
	/// </summary>
	public SkinType GetByNameId(GameState gs, string NameId)
	{
		SkinType ret = new SkinType();
		foreach (SkinType informedSkin in gs.data.SkinTypes)
		{
			if (NameId == informedSkin.NameId)
			{
				return informedSkin;
			}
		}
		return ret;
	}

	/// <summary>
	/// Dresses a rider model. Skins and equipment come from one of two sources. When the monster
	/// has a Viewingchar (another player's public view), its skin NameIds are resolved through
	/// GetByNameId and its equipment is copied into a temporary Inventory. Otherwise the current
	/// character's own skins and inventory are used. Mesh and material choices below all read from
	/// the resulting items and skin set.
	/// </summary>
	public override void FinalizeAvatar(GameState gs, IWorldMonster comp)
	{
		if(gs == null)
		{
			return;
		}

		if(comp == null)
		{
			return;
		}
		var monsterInController = comp as VhorseWorldMonster;
		if(monsterInController == null)
		{
			return;
		}

		var avatar = monsterInController.WorldObject as GameObject;
		if(avatar == null)
		{
			return;
		}
		var character = gs.ch as VhorseCharacter;
		IList<SkinType> skins = new System.Collections.Generic.List<SkinType>();
		Inventory items = new Inventory();
		IList<Item> equipment = new System.Collections.Generic.List<Item>();
		// A public view cannot hand out its inventory, so each equipment entry becomes an Item
		// with quantity 1 and is added to and equipped in a throwaway Inventory. This lets the
		// GetEquipBySlot calls further down work the same way for both sources.
		if(monsterInController.Viewingchar != null)
		{
			VhorseCharacterPublicView c = monsterInController.Viewingchar;

			int counter = 0;
			foreach(VhorseCharacterSkinTypes skin in c.SkinTypes)
			{
				counter++;
				SkinType newSkin = GetByNameId(gs, skin.SkinNameId);
				skins.Add(newSkin);
			}
			foreach(VhorseCharacterEquipment equipmentCharacterView in c.Equipment)
			{
				Item convertedEquipment = new Item();
				convertedEquipment.Id = equipmentCharacterView.Id.ToString();
				convertedEquipment.Name = "Equip";
				convertedEquipment.ItemTypeId = equipmentCharacterView.ItemTypeId;
				convertedEquipment.EquipSlotId = equipmentCharacterView.EquipSlotId;
				convertedEquipment.Quantity = 1;
				equipment.Add(convertedEquipment);
				items.AddItem(gs, character, convertedEquipment);
				items.EquipItem(gs, character, convertedEquipment.Id, convertedEquipment.EquipSlotId);
			}
		}
		else
		{
			skins = gs.ch.SkinTypes;
			items = character.GetItems();
			equipment = items.GetAllEquipment(gs, character);
		}

		var skinTypeEye = new SkinType();
		var skinTypeSkin = new SkinType();
		var skinTypeHead = new SkinType();
		var skinTypeGender = new SkinType();
		var skinTypeHairColor = new SkinType();

		// If two skins share a slot, the later one in the list wins. Slots with no skin keep the
		// empty SkinType, whose Id of 0 makes the checks below skip them.
		foreach(SkinType skin in skins)
		{
			if (skin.Slot == "eye")
			{
				skinTypeEye = skin;
			}
			if (skin.Slot == "skin")
			{
				skinTypeSkin = skin;
			}
			if (skin.Slot == "gender")
			{
				skinTypeGender = skin;
			}
			if (skin.Slot == "head")
			{
				skinTypeHead = skin;
			}
			if (skin.Slot == "haircolor")
			{
				skinTypeHairColor = skin;
			}
		}

		Color newEyeColor = new Color();
		// Only a gender NameId equal to "malex" triggers this swap. It destroys the current rider,
		// instantiates the "MChar1" prefab in its place and reattaches it to the old parent's
		// "HorseSpine2" bone with a fixed seat offset.
		if(skinTypeGender.NameId == "malex")
		{					
			var oldParent = avatar.transform.parent.gameObject;
			GameObjectUtils.FullDestroy(avatar);

			var prefabPath = gs.settings.GetAssetPath("creatureprefabs") + "MChar1";
			var prefab = Resources.Load(prefabPath) as GameObject;
			avatar = GameObject.Instantiate(prefab) as GameObject;
			if(avatar == null)
			{
				return;
			}
			if(oldParent != null)
			{
				var knightBone = GameObjectUtils.FindChild(oldParent, "HorseSpine2");
				if(knightBone != null)
				{
					avatar.transform.parent = knightBone.transform;
					avatar.transform.localPosition = new Vector3(-0.15f, -0.48f, 0.0f);
				}
			}

			var worldMonst = avatar.GetComponent<VhorseWorldMonster>();
			if(worldMonst == null)
			{
				worldMonst = avatar.AddComponent<VhorseWorldMonster>();
			}
			avatar.name = "avatar";
		}

		//replace the appropriate head mesh
		GameObject childHead = null;
		// A chosen head mesh is used unless the gender is "male", in which case the default
		// "head1" child is used. The picked child is then renamed "head1" and its renderer
		// enabled.
		if (skinTypeHead.Id != 0 && skinTypeGender.NameId != "male")
		{
			childHead = GameObjectUtils.FindChild(avatar, skinTypeHead.NameId);
		}
		else
		{
			childHead = GameObjectUtils.FindChild(avatar, "head1");
		}

		// A rider model without its parts (art not loaded) is left as it is.
		if(childHead == null)
		{
			return;
		}
		var headMeshRenderer = childHead.GetComponent<SkinnedMeshRenderer>();
		childHead.name = "head1";
		headMeshRenderer.enabled = true;

        //remove jaws. 
        var rt = GameObjectUtils.FindChild(avatar, "b_head_jaw_rt");
        if (rt != null)
        {
            GameObjectUtils.FullDestroy(rt);
        }


		//setup eyes
		string effectpath = gs.settings.GetAssetPath("creatureprefabs");
		string effectpath2 = effectpath + "left_eye";
		var leftEye = Resources.Load(effectpath2) as GameObject;
		var leftEye_inst = GameObject.Instantiate(leftEye) as GameObject;

		effectpath2 = effectpath + "right_eye";
		var rightEye = Resources.Load(effectpath2) as GameObject;
		var rightEye_inst = GameObject.Instantiate(rightEye) as GameObject;
		var horseParentL = GameObjectUtils.FindChild(avatar, "b_eye_l_rt");
		var horseParentR = GameObjectUtils.FindChild(avatar, "b_eye_r_rt");
		leftEye_inst.transform.parent = horseParentL.transform;
		leftEye_inst.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		leftEye_inst.name = "left_eye";

		rightEye_inst.transform.parent = horseParentR.transform;
		rightEye_inst.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		rightEye_inst.name = "right_eye";

		if (skinTypeEye.Id != 0)
		{
			var eyeRenderer = leftEye_inst.GetComponent<Renderer>();
			var matEye = Resources.Load("AvatarMaterials/" + skinTypeEye.NameId) as Material;
			
			//copy material array
			Material[] materials = eyeRenderer.materials;

			if (matEye != null)
			{
				materials[0] = matEye;
			}
			eyeRenderer.materials = materials;

			//now do right eye
			eyeRenderer = rightEye_inst.GetComponent<Renderer>();
			materials = eyeRenderer.materials;
			if (matEye != null)
			{
				materials[0] = matEye;
			}
			eyeRenderer.materials = materials;
		}

		// The skin colour is written to the head's material with alpha 0; newEyeColor holds that
		// skin colour here, not an eye colour.
		if (skinTypeSkin.Id != 0)
		{
			if (childHead != null)
			{
				var r = childHead.GetComponent<Renderer>();
				newEyeColor = new Color(skinTypeSkin.color_r, skinTypeSkin.color_g, skinTypeSkin.color_b, 0.0f);
				r.material.color = newEyeColor;
			}
		}

        Debug.Log(items.GetCount(gs, character, (int)SystemDatabaseIds.ItemTypesId.CharacterBoots));

		//Body
		var body = items.GetEquipBySlot(gs, character, (int)SystemDatabaseIds.EquipSlotsId.Body);
		if(body == null)
		{
			//temp code. make sure any armor type is available in all model types
			var childBody = GameObjectUtils.FindChild(avatar, "Torso2");
			var torsoRenderer = childBody.GetComponent<SkinnedMeshRenderer>();
			torsoRenderer.enabled = true;
		}
		else
		{
			var equipmentSlot = gs.data.Get<EquipSlot>(body.EquipSlotId);
			var outfitMsg = gs.data.Get<ItemType>(body.ItemTypeId);

			var parent = GameObjectUtils.FindChild(avatar, outfitMsg.IconUrl);
			if(parent != null)
			{
				var mesh = parent.GetComponent<SkinnedMeshRenderer>();
				mesh.enabled = true;
				var parentRenderer = parent.GetComponent<Renderer>();
				string artName = outfitMsg.NameId;
				if(outfitMsg.ArtUrl != string.Empty)
				{
					artName = outfitMsg.ArtUrl;
				}
				string artName2 = artName;
				var mat = Resources.Load("AvatarMaterials/" + artName + "_mat") as Material;
				if(mat == null)
				{
					mat = Resources.Load("AvatarMaterials/" + artName2 + "_mat") as Material;
				}
				if(mat != null)
				{
					parentRenderer.material = mat;
				}

				// The "Torso1" outfit also needs the separate "Hands1" mesh to be shown, except on
				// a "male" rider.
				if (outfitMsg.IconUrl == "Torso1" && skinTypeGender.NameId != "male")
				{
					var hands = GameObjectUtils.FindChild(avatar, "Hands1");
					if (hands != null)
					{
						mesh = hands.GetComponent<SkinnedMeshRenderer>();
						mesh.enabled = true;
					}
				}
			}
		}

		//Foots
		bool femaleBoots = false;
		var foots = items.GetEquipBySlot(gs, character, (int)SystemDatabaseIds.EquipSlotsId.Foots);
		if(foots == null)
		{
			//temp code. make sure any foot type is available in all model types
			var childFoot = GameObjectUtils.FindChild(avatar, "Feet1");
			var innerRenderer = childFoot.GetComponent<SkinnedMeshRenderer>();
			innerRenderer.enabled = true;
		}
		else
		{
			var equipmentSlot = gs.data.Get<EquipSlot>(foots.EquipSlotId);
			var outfitMsg = gs.data.Get<ItemType>(foots.ItemTypeId);
			string meshName = outfitMsg.IconUrl;

			var parent = GameObjectUtils.FindChild(avatar, meshName);
			if(parent != null)
			{
				var mesh = parent.GetComponent<SkinnedMeshRenderer>();
				mesh.enabled = true;
				var parentRenderer = parent.GetComponent<Renderer>();
				string artName = outfitMsg.NameId;
				if(outfitMsg.ArtUrl != string.Empty)
				{
					artName = outfitMsg.ArtUrl;
				}
				string artName2 = artName;
				var mat = Resources.Load("AvatarMaterials/" + artName + "_mat") as Material;
					if(mat == null)
				{
					mat = Resources.Load("AvatarMaterials/" + artName2 + "_mat") as Material;
				}
				if(mat != null)
				{
					parentRenderer.material = mat;
				}

				//they can have different layers
				if (outfitMsg.IconUrl == "Feet2")
				{
					femaleBoots = true;
				}
			}
		}

		//Legs
		var legs = items.GetEquipBySlot(gs, character, (int)SystemDatabaseIds.EquipSlotsId.Legs);
		if(legs == null)
		{
			//temp code. make sure any leg type is available in all model types
			GameObject childLegs;
			if (!femaleBoots)
			{
				childLegs = GameObjectUtils.FindChild(avatar, "Legs1");
			}
			else
			{
				childLegs = GameObjectUtils.FindChild(avatar, "Legs2");
			}

			var llRenderer = childLegs.GetComponent<SkinnedMeshRenderer>();
			llRenderer.enabled = true;
		}
		else
		{
			var equipmentSlot = gs.data.Get<EquipSlot>(legs.EquipSlotId);
			var outfitMsg = gs.data.Get<ItemType>(legs.ItemTypeId);
			string meshName = outfitMsg.IconUrl;
			// For a "male" rider wearing "Feet2" boots, the equipped leg item's own mesh is
			// overridden with "Legs2"; its material is still taken from the item type.
			if(femaleBoots && skinTypeGender.NameId == "male")
			{
				meshName = "Legs2";
			}

			var parent = GameObjectUtils.FindChild(avatar, meshName);
			if(parent != null)
			{
				var mesh = parent.GetComponent<SkinnedMeshRenderer>();
				mesh.enabled = true;
				var parentRenderer = parent.GetComponent<Renderer>();
				string artName = outfitMsg.NameId;
				if(outfitMsg.ArtUrl != string.Empty)
				{
					artName = outfitMsg.ArtUrl;
				}
				string artName2 = artName;
				var mat = Resources.Load("AvatarMaterials/" + artName + "_mat") as Material;
					if(mat == null)
				{
					mat = Resources.Load("AvatarMaterials/" + artName2 + "_mat") as Material;
				}
				if(mat != null)
				{
					parentRenderer.material = mat;
				}
			}
		}

		//Hair
		var hair = items.GetEquipBySlot(gs, character, (int)SystemDatabaseIds.EquipSlotsId.Hair);
		// With no hair item, a default hair prefab ("m_avatar_hair1" for "male", else
		// "avatar_hair1") is attached to the "Bip001 Head" bone as "Hat_eq". If a hair colour skin
		// is set, every material is switched to the Specular shader and tinted, with the specular
		// colour set to match.
		if(hair == null)
		{
			string path = gs.settings.GetAssetPath("equipmentprefabs");
			string hatPath = String.Empty;
			if(skinTypeGender.NameId == "male")
			{
				hatPath = path + "m_avatar_hair1";
			}
			else
			{
				hatPath = path + "avatar_hair1";
			}

			var hatEffectPrefab = Resources.Load(hatPath) as GameObject; 
			var hatEffect = GameObject.Instantiate(hatEffectPrefab) as GameObject;
			var hatParent = GameObjectUtils.FindChild(avatar, "Bip001 Head");
			hatEffect.transform.parent = hatParent.transform;
			hatEffect.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			hatEffect.name = "Hat_eq";
			if(skinTypeHairColor.Id != 0){
				Renderer hatRenderer = hatEffect.GetComponent<Renderer>();
				Material[] mat = new Material[hatRenderer.materials.Length];
				
				var color = new Color(skinTypeHairColor.color_r, skinTypeHairColor.color_g, skinTypeHairColor.color_b, 0.0f);
				for (int i = 0; i < hatRenderer.materials.Length; i++)
				{
					hatRenderer.materials[i].color = color;
					hatRenderer.materials[i].shader = Shader.Find ("Specular");
					hatRenderer.materials[i].SetColor("_SpecColor",color);
				}
			}
		}

		//Equip Slot 1 and type 1
		foreach(Item item in equipment)
		{
			if(item.EquipSlotId > 0)
			{
				var equipmentSlot = gs.data.Get<EquipSlot>(item.EquipSlotId);
				var itemType = gs.data.Get<ItemType>(item.ItemTypeId);
				if(equipmentSlot != null)
				{
					if(equipmentSlot.SlotType != 1 || !equipmentSlot.IsStatic)
					{
						continue;
					}
					string path = gs.settings.GetAssetPath("equipmentprefabs");
					string itemPath = path + itemType.NameId;
					if(skinTypeGender.NameId == "male")
					{
						itemPath = itemPath + "_m";
					}

					var itemPrefab = Resources.Load(itemPath) as GameObject;
					if(itemPrefab == null)
					{
						itemPath = path + itemType.NameId;
						itemPrefab = Resources.Load(itemPath) as GameObject;
					}

					GameObject effect = null;
					effect = GameObject.Instantiate(itemPrefab) as GameObject;
					if(itemType.ArtUrl != null)
					{
						var renderer = effect.GetComponent<Renderer>();
						if(renderer != null)
						{
							string matName = itemType.ArtUrl;
							var mat = Resources.Load("AvatarMaterials/" + matName + "_mat") as Material;
							if(mat != null)
							{
								renderer.material = mat;
							}
						}
					}

					// The piece is placed on the slot's bone using the slot's offset and uniform
					// scale, and named "<slot name>_eq". For example, a slot with Scale 2 gives a
					// local scale of (2, 2, 2).
					var parent = GameObjectUtils.FindChild(avatar, equipmentSlot.BoneName);
					if(parent != null)
					{
						var effectName = equipmentSlot.Name + "_eq";
						effect.name = effectName;
						effect.transform.parent = parent.transform;
						effect.transform.localPosition = new Vector3(equipmentSlot.BonePosX, equipmentSlot.BonePosY, equipmentSlot.BonePosZ);
						effect.transform.localScale = new Vector3(equipmentSlot.Scale, equipmentSlot.Scale, equipmentSlot.Scale);
						// Hair items keep their first material as it is and tint only the
						// materials from index 1 upward with the hair colour.
						if(equipmentSlot.Id == (int)SystemDatabaseIds.EquipSlotsId.Hair && skinTypeHairColor != null)
						{
							Renderer hatRenderer = effect.GetComponent<Renderer>();
							Material[] mat = new Material[hatRenderer.materials.Length];

							var color = new Color(skinTypeHairColor.color_r, skinTypeHairColor.color_g, skinTypeHairColor.color_b, 0.0f);
							for (int i = 0; i < hatRenderer.materials.Length; i++)
							{
								if(i != 0)
								{
									hatRenderer.materials[i].color = color;
									hatRenderer.materials[i].shader = Shader.Find ("Specular");
									hatRenderer.materials[i].SetColor("_SpecColor",color);
								}
							}
						}
					}
				}				
			}
		}
	}

	/// <summary>
	/// Makes a bridle rope physical. A kinematic Rigidbody goes on the rope root, and each child
	/// from "b_bridleRope_00" to "b_bridleRope_11" gets a HingeJoint connected to that root body.
	/// Indices up to 9 are zero-padded: i = 3 gives "_03" and i = 10 gives "_10". Missing children
	/// are skipped.
	/// </summary>
	public void MakeRope(GameState gs, GameObject rope)
	{
		var rb = rope.gameObject.AddComponent<Rigidbody>();
		rb.useGravity = true;
		rb.isKinematic = true;

		for(int i=0; i<12; i++)
		{
			var idx = i+"";
			if(i <= 9)
			{
				idx = "0" + i;
			}
			var tmpRope = GameObjectUtils.FindChild(rope, "b_bridleRope_" + idx);
			if(tmpRope != null)
			{
				var tmpHinge = tmpRope.AddComponent<HingeJoint>();
				tmpHinge.connectedBody = rb;
			}
		}
	}

	//Horse colors, attachments, etc.
	public override void FinalizeMonster(GameState gs, IWorldMonster comp)
	{
		// Each guard below returns quietly. If the art has no SkinnedMeshRenderer, the game data
		// is not VhorseGameData, or the generation data carries no Animal, the horse is left
		// unfinished.
		if(gs == null)
		{
			return;
		}

		if(comp == null)
		{
			return;
		}

		var wo = comp.WorldObject as GameObject;
		var avatar = comp.WorldObject as GameObject;
		if(avatar == null)
		{
			return;
		}
		// The animation controller is added before any of the later guards, so it is present even
		// when the method returns early.
		avatar.AddComponent<VhorseMonsterAnimationController>();

		var ContainerSkinnedMeshRenderer = GameObjectUtils.GetComponentNamed<SkinnedMeshRenderer>(avatar, string.Empty);
		if(ContainerSkinnedMeshRenderer == null)
		{
			return;
		}

		var gameData = gs.data as VhorseGameData;
		if(gameData == null)
		{
			return;
		}
		var monsterInController = comp as VhorseWorldMonster;
		Animal animal = null;
		var monsterGenerationData = comp.GenData as VhorseMonsterGenData;
		if(monsterGenerationData != null)
		{
			animal = monsterGenerationData.Animal;
		}
		if (animal == null)
		{
			return;
		}

		GameObject knight = null;
		long currentlyRiding = 0;
		bool ownsCharacter = true;
		var character = gs.ch as VhorseCharacter;
		bool viewingOtherChar = false;
		string manename = "mane";
		string tailname = "tail";
		string horseName = "player1";
		float age = 1;
		float artScale = 1;
		int scaleFactor = 1;

		// Horses younger than 12 use the foal mesh, mane and tail names. age is computed as 0.38 +
		// Age/20 for foals (Age 6 gives 0.68) and 0.5 for adults; scaleFactor is still 1 at this
		// point.
		var breed = gameData.Get<Domain.Vhorse.BreedType>(animal.BreedTypeId);
		if(animal.Age < 12)
		{
			horseName = "Foal";
			age = scaleFactor*(.38f) + (1f*animal.Age)/20f;
			manename = "Foal_Mane";
			tailname = "Foal_Tail";
		}
		else
		{
			age = scaleFactor*(.5f);
		}
		GameObject child = GameObjectUtils.FindChild(avatar, horseName);
		if(child == null)
		{
			return;
		}

		GameObject mane = GameObjectUtils.FindChild(avatar, manename);
		GameObject tail = GameObjectUtils.FindChild(avatar, tailname);

		// The body, tail and mane objects are grouped so that the base texture can be applied to
		// all three in one loop.
		GameObject[] mesh1 = {child, tail, mane};

		Texture2D bt = Resources.Load("basebrown") as Texture2D;
		// A horse with no layer data gets random texture ids for layers 1 to 4 that exist. The id
		// is 4 plus a random number modulo a tenth of the texture count; with 50 textures, for
		// example, the id falls in 4 to 8.
		if(animal.AnimalLayers == null || animal.AnimalLayers.Count < 1)
		{
			if (gameData.AnimalTextures != null)
			{
				if (gameData.AnimalTextures.Count > 0)
				{
					for (int i = 1; i < 5; i++)
					{
						var landAT = animal.GetLayer(i);
						if (landAT != null)
						{
							landAT.AnimalTexturesId = 4 + rand.Next() % (gameData.AnimalTextures.Count / 10);
						}
					}
				}
			}
		}

		string emsrc = gs.settings.GetAssetPath("equipmentprefabs");

		// Decides whose rider to show. For the user's own horse, the riding id is the character's
		// CurrentRidingAnimalId. For another owner's horse with public data, that player's view is
		// stored on the character as ViewingChar and their riding id is used. ownsCharacter then
		// selects the source for skins and equipment.
		if(animal.OwnerId == gs.user.DatabaseId)
		{
			currentlyRiding = character.CurrentRidingAnimalId;
		}
		else if (animal.OwnerId > 1 && animal.PublicView != null)
		{
            UnityEngine.Debug.Log("am here");
			if(animal.PublicView.Data != null)
			{
                UnityEngine.Debug.Log("am here 2");
				character.ViewingChar = animal.PublicView;
				ownsCharacter = false;
				currentlyRiding = animal.PublicView.Data.CurrentRidingAnimalId;
			}
		}

		// A rider is built only when this horse is the one its owner is riding.
		if(currentlyRiding == animal.Id)
		{
			IList<SkinType> skins = new System.Collections.Generic.List<SkinType>(); 
			bool maleSkin = false;

			if(ownsCharacter)
			{
				skins = gs.ch.SkinTypes;
				foreach(SkinType skin in skins)
				{
					if (skin.Slot == "gender" && skin.NameId == "male")
					{
						maleSkin = true;
					}
				}
			}
			else
			{
				// For a viewed character, any skin whose NameId is "male" counts, whatever its
				// slot.
				foreach(VhorseCharacterSkinTypes skin in character.ViewingChar.SkinTypes)
				{
					if (skin.SkinNameId == "male")
					{
						maleSkin = true;
					}
				}
			}

			var xvhorsePath = String.Empty;
			if(!maleSkin)
			{
				xvhorsePath = gs.settings.GetAssetPath("creatureprefabs") + "Char1";
			}
			else
			{
				xvhorsePath = gs.settings.GetAssetPath("creatureprefabs") + "MChar1";
			}

			//setup knight
			var horseSpine2 = GameObjectUtils.FindChild(avatar, "HorseSpine2");
			var knightPrefab = Resources.Load(xvhorsePath) as GameObject;
			knight = GameObject.Instantiate(knightPrefab) as GameObject;
			knight.name = "avatar";
			if(knight != null)
			{
				knight.transform.parent = horseSpine2.transform;
				var worldMonst = knight.GetComponent<VhorseWorldMonster>();
				if(worldMonst == null)
				{
					worldMonst = knight.AddComponent<VhorseWorldMonster>();
				}
				worldMonst.WorldObject = knight;
				if(ownsCharacter)
				{
					worldMonst.Viewingchar = null;
				}
				else
				{
					worldMonst.Viewingchar = character.ViewingChar;
				}

				worldMonst.ShownInUI = true;
				FinalizeAvatar(gs, worldMonst);
			}

			// The equipment list is rebuilt here for the horse-side gear. For a viewed character,
			// the items go into a temporary Inventory, as in FinalizeAvatar, but with the extra
			// false argument on AddItem and EquipItem.
			var items = new Inventory();
			IList<Item> equipment = new System.Collections.Generic.List<Item>();
			if(ownsCharacter)
			{
				items = character.GetItems();
				equipment = items.GetAllEquipment(gs, character);
			}
			else
			{
				foreach(VhorseCharacterEquipment equipmentCharacterView in character.ViewingChar.Equipment)
				{
					Item convertedEquipment = new Item();
					convertedEquipment.Id = equipmentCharacterView.Id.ToString();
					convertedEquipment.Name = "Equip";
					convertedEquipment.ItemTypeId = equipmentCharacterView.ItemTypeId;
					convertedEquipment.EquipSlotId = equipmentCharacterView.EquipSlotId;
					convertedEquipment.Quantity = 1;
					equipment.Add(convertedEquipment);
					items.AddItem(gs, character, convertedEquipment, false);
					items.EquipItem(gs, character, convertedEquipment.Id, convertedEquipment.EquipSlotId, false);
				}
			}

			if(knight != null)
			{
				// The seat height depends on whether the rider wears a head item: with one the
				// offset is (-0.15, -0.48, 0), without one it is (-0.12, -0.38, 0).
				var headItem = items.GetEquipBySlot(gs, character, (int)SystemDatabaseIds.EquipSlotsId.Head);
				if(headItem == null)
				{
					knight.transform.localPosition = new Vector3(-0.12f, -0.38f, 0.0f);
				}
				else
				{
					knight.transform.localPosition = new Vector3(-0.15f, -0.48f, 0.0f);
				}
				knight.transform.localRotation = Quaternion.Euler(wo.transform.localRotation.x + 180.0f, wo.transform.localRotation.y + 90.0f, wo.transform.localRotation.z);

				var knightCA = GameObjectUtils.GetComponentNamed<Animation>(knight, string.Empty);
				if(knightCA != null)
				{
					knightCA.Play("Anim_idle_001");
				}
			}

			#region equipment
				//Equip slot 2
				GameObject parent2 = GameObjectUtils.FindChild(wo, "horsepanel");
				foreach(Item item in equipment)
				{
					if(item.EquipSlotId > 0)
					{
						var equipmentSlot = gs.data.Get<EquipSlot>(item.EquipSlotId);
						var itemType = gs.data.Get<ItemType>(item.ItemTypeId);
						if(equipmentSlot != null)
						{
							if(equipmentSlot.SlotType != 2)
							{
								continue;
							}
							string path = gs.settings.GetAssetPath("equipmentprefabs");
							string itemPath = path + itemType.NameId;
							


							var itemPrefab = Resources.Load(itemPath) as GameObject;

							GameObject effect = null;
							effect = GameObject.Instantiate(itemPrefab) as GameObject;
							if(itemType.ArtUrl != null)
							{
								var renderer = effect.GetComponent<Renderer>();
								if(renderer != null)
								{
									string matName = itemType.ArtUrl;

									var mat = Resources.Load("EquipmentMaterials/" + matName + "_mat") as Material;
									if(mat != null)
									{
										renderer.material = mat;
									}
								}
							}

							var parent = GameObjectUtils.FindChild(avatar, equipmentSlot.BoneName);
							if(parent != null)
							{
								var effectName = equipmentSlot.Name + "_eq";
								var effectObject = GameObjectUtils.FindChild(avatar, effectName);
								effect.name = effectName;
								effect.transform.parent = parent.transform;
								effect.transform.localPosition = new Vector3(equipmentSlot.BonePosX, equipmentSlot.BonePosY, equipmentSlot.BonePosZ);
								effect.transform.localScale = new Vector3(equipmentSlot.Scale, equipmentSlot.Scale, equipmentSlot.Scale);

								// Saddles also need stirrups. For an English saddle, the "<item
								// path>_stirrups" prefab is attached to the rider's left toe bone
								// and put on that bone's layer. For a Western saddle, the saddle
								// is lowered by 0.05 and the shared "w_stirrups1" prefab is
								// attached to "HorseSpine2" with its own "_stirrups_mat" material.
								// Both cases require a rider that has the toe bone.
								if(itemType.Name == "English Saddle" || itemType.Name == "Western Saddle")
								{
									if(knight != null)
									{
										var footBone = GameObjectUtils.FindChild(knight, "Bip001 L Toe0");
										if(footBone != null)
										{
											var itemsStirrups = itemPath + "_stirrups";

											//english saddle
											var itemPrefabStirrups = Resources.Load(itemsStirrups) as GameObject;
											if(itemType.Name == "English Saddle" && itemPrefabStirrups != null)
											{
												var prefabS = GameObject.Instantiate(itemPrefabStirrups) as GameObject;
												if(prefabS != null)
												{
													prefabS.transform.parent = footBone.transform;
													prefabS.transform.localPosition = new Vector3(0.5f, 0.79f, 0.42f);
													prefabS.transform.localRotation = Quaternion.Euler(-95.0f, 15.0f, 0.0f);
													prefabS.transform.localScale = new Vector3(1f, 1f, 1f);
													GameObjectUtils.SetLayerRecursive(prefabS, footBone.layer);
												}
											}

											if(itemType.Name == "Western Saddle")
											{
												footBone = GameObjectUtils.FindChild(avatar, "HorseSpine2");
												if(footBone != null)
												{
													effect.transform.localPosition = new Vector3(0.0f, -0.05f, 0.0f);
													string itemWestern = emsrc + "w_stirrups1";
													//western saddle
													var itemPrefabWStirrups = Resources.Load(itemWestern) as GameObject;
													var prefabWS = GameObject.Instantiate(itemPrefabWStirrups) as GameObject;
													if(prefabWS != null)
													{
														prefabWS.transform.parent = footBone.transform;
														prefabWS.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
														prefabWS.transform.localPosition = new Vector3(0.0f, -0.05f, 0.0f);
														prefabWS.transform.localScale = new Vector3(1f, 1f, 1f);
														prefabWS.name = equipmentSlot.Name + "2_eq";

														var renderer = prefabWS.GetComponent<Renderer>();
														if(renderer != null)
														{
															string matName = itemType.NameId;
															var mat = Resources.Load("EquipmentMaterials/" + matName + "_stirrups_mat") as Material;
															if(mat != null)
															{
																renderer.material = mat;
															}
														}
													}
													GameObjectUtils.SetLayerRecursive(prefabWS, footBone.layer);
												}
											}
										}
									}
								}
							}
						}
					}
				}
			#endregion
		}

		GameObject hornGameObject = null;
		// A breed with a horn NameId gets that prefab attached to "HorseHead" with a fixed
		// rotation at unit scale.
		if(breed.HornNameId != null)
		{
			string horn = emsrc + breed.HornNameId;
			var hornPrefab = Resources.Load(horn) as GameObject;
			hornGameObject = GameObject.Instantiate(hornPrefab) as GameObject;
			GameObject headObject = GameObjectUtils.FindChild(avatar, "HorseHead");
			if(headObject != null)
			{
				hornGameObject.transform.parent = headObject.transform;
				hornGameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				hornGameObject.transform.localRotation = Quaternion.Euler(-90.0f, 0.0f, 90.0f);
				hornGameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}

		//use either horse body or AnimalLayers
		if(animal.AnimalLayers == null || animal.AnimalLayers.Count < 1)
		{
			if(bt != null)
			{
				for (int j = 0; j < mesh1.Length; j++)
				{
					var smr = GameObjectUtils.GetComponentNamed<SkinnedMeshRenderer>(mesh1[j], string.Empty);
					var mats = smr.materials;
					if(mats != null)
					{
						foreach(Material m in mats)
						{
							m.SetTexture("_MainTex", bt);
						}
					}
				}
			}
		}
		else if(animal.AnimalLayers != null && animal.AnimalLayers.Count > 0)
		{
			Material[] materials = new Material[4];
			materials[0] = Resources.Load("HorseBody") as Material;
			materials[1] = Resources.Load("HorseLayer1") as Material;
			materials[2] = Resources.Load("HorseLayer2") as Material;
			materials[3] = Resources.Load("HorseLayer3") as Material;

			var ai = gs.fact.GetInstance<IArtService>();
			int aiIdx = 0;
			// Layers are numbered from 1. Layers 1 to 3 and 6 upward go to the body and take
			// consecutive material indices through aiIdx, so a horse with layers 1, 2 and 6 fills
			// indices 0, 1 and 2. Layer 4 goes to the mane and layer 5 to the tail. Each texture
			// is requested asynchronously as "<ArtUrl>.mat" from "horsetextures".
			for(int i = 1; i <= animal.AnimalLayers.Count; i++)
			{
				if(animal.GetLayer(i).AnimalLayerTypeId > 0)
				{
					AnimalTexture at = gameData.Get<AnimalTexture>(animal.GetLayer(i).AnimalTexturesId);
					if(at == null)
					{
						at = gameData.Get<AnimalTexture>(animal.GetLayer(i).AnimalTexturesId);
					}
					if(at == null)
					{
						continue;
					}
					if(at.Name != null)
					{
						if(i <= 3 || i >= 6)
						{
							var aj = new AsyncLoadTexture();
							aj.gameObject = child;
							aj.materialIndex = aiIdx;					
							string texture = at.ArtUrl;
							// Foals use "_foal" variants for body layer 1, the mane and the tail.
							// A breed with id 2 uses the foal mane at any age.
							if (animal.Age < 12 && i == 1)
							{
								texture += "_foal";
							}
							texture = texture + ".mat";
							ai.Load(gs, "horsetextures", texture, AsyncLoadTexture.OnDownloadHandler, aj);
							aiIdx += 1;
						}
						if ( i == 4)
						{
							var aj = new AsyncLoadTexture();
							aj.gameObject = mane;
							string texture = at.ArtUrl;
							if (animal.Age < 12 || (animal.BreedTypeId == 2 && i == 4))
							{
								texture += "_foal";
							}
							texture = texture + ".mat";
							ai.Load(gs, "horsetextures", texture, AsyncLoadTexture.OnDownloadHandler, aj);
						}
						if ( i == 5)
						{
							var aj = new AsyncLoadTexture();
							aj.gameObject = tail;
							string texture = at.ArtUrl;
							if (animal.Age < 12)
							{
								texture += "_foal";
							}
							texture = texture + ".mat";
							ai.Load(gs, "horsetextures", texture, AsyncLoadTexture.OnDownloadHandler, aj);
						}
					}
				}
			}
		}
		// Chooses the scale for the final size: 90 for horses shown in the UI, 1 otherwise.
		if(monsterInController != null && monsterInController.ShownInUI)
		{
			scaleFactor = 90; //needed for UI so horse isn't smol
		}
		else
		{
			scaleFactor = 1; //needed for when horse breeding happens. at 90 scale factor, it makes the horse moonsized
		}
		if(breed != null)
		{
			if(animal.Age >= 12)
			{
				// For adult horses, each breed mesh entry with a positive amount sets blend shape
				// index AnimalMeshTypeId - 1 on the body, mane and tail, except for the Weight
				// type. For example, type 3 with Amount 40 sets shape 2 to 40 on all three.
				IList<BreedMesh> meshes = breed.Meshes;
				var smr1 = GameObjectUtils.GetComponentNamed<SkinnedMeshRenderer>(child, string.Empty);
				var smr2 = GameObjectUtils.GetComponentNamed<SkinnedMeshRenderer>(mane, string.Empty);
				var smr3 = GameObjectUtils.GetComponentNamed<SkinnedMeshRenderer>(tail, string.Empty);
				int smri = 0;
				int smrv = 0;
				for (int i = 1; i <= meshes.Count; i++)
				{
					var bm = breed.GetMesh(i);
					if(bm != null && bm.AnimalMeshTypeId > 0)
					{
						BreedMesh lbm = breed.GetMesh(i);
						smri = lbm.AnimalMeshTypeId - 1;
						smrv = lbm.Amount;
						if(smrv > 0)
						{
							if(smri != (int)SystemDatabaseIds.AnimalMeshTypesId.Weight)
							{
								smr1.SetBlendShapeWeight(smri, smrv);
								smr2.SetBlendShapeWeight(smri, smrv);
								smr3.SetBlendShapeWeight(smri, smrv);
							}
						}
					}
				}
			}

			artScale = breed.ArtScale;
		}

		int rAge = (int)Math.Round(age);

		// The final size is scaleFactor times the breed's ArtScale, so ArtScale 0.8 gives 0.8 in
		// the world and 72 in the UI.
		float horsesize = scaleFactor * artScale;
		wo.transform.localScale = Vector3.one * (horsesize * 1f);

		// On a horse scaled below 0.9, the CharacterController's slope limit and step offset are
		// scaled down by the same factor; at size 0.8 both become 80% of their values.
		if(horsesize < 0.9f)
		{
			CharacterController horseChar = wo.GetComponent<CharacterController>();
			if(horseChar != null)
			{
				horseChar.slopeLimit *= horsesize;
				horseChar.stepOffset *= horsesize;
			}
		}

		// After the horse has been rescaled, the rider's local scale is set back to 1.
		if(knight != null)
		{
			knight.transform.localScale = new Vector3(1f, 1f, 1f);
		}
	}

	/// <summary>
	/// Starts the asynchronous load of the "Horse1" creature prefab; OnDownloadHorse continues the
	/// setup once the load finishes.
	/// </summary>
	protected override void LoadArtInstance(GameState gs, FullMonsterGenData fmd)
	{
		if(gs == null || fmd == null)
		{
			return;
		}
		var artService = gs.fact.GetInstance<IArtService>();
		artService.Load(gs, "creatureprefabs", "Horse1", OnDownloadHorse, fmd);
	}

	/// <summary>
	/// Looks the id up in the monster dictionary; a null or empty id, or an id that is not present,
	/// gives null.
	/// </summary>
	public override IWorldMonster FindMonster(GameState gs, string id)
	{
		if(string.IsNullOrEmpty(id))
		{
			return null;
		}
		var all = GetMonsters(gs);
		if(all == null)
		{
			return null;
		}
		if(all.ContainsKey(id))
		{
			return all[id];
		}
		return null;
	}

	/// <summary>
	/// Swaps in a freshly built player avatar for an existing horse. It finds the horse by the
	/// generation data's Id and removes the avatar's own rider child ("avatar"). It then moves the
	/// new avatar's "RenderObject" into the horse root and destroys the old render object together
	/// with the temporary avatar. Finally it updates the animal data and runs FinalizeMonster
	/// again. The new render object is returned, or null if any step is missing.
	/// </summary>
	public override System.Object ReplaceAvatar(GameState gs, MonsterGenData mgd)
	{
		var monsterGenerationData = mgd as VhorseMonsterGenData;
		if(gs == null || monsterGenerationData == null)
		{
			return null;
		}
		var animal = monsterGenerationData.Animal;
		if(animal == null)
		{
			return null;
		}
		var monsterInController = FindMonster(gs, monsterGenerationData.Id) as VhorseWorldMonster;
		if(monsterInController == null)
		{
			return null;
		}
		var child = GameObjectUtils.FindChild(monsterInController.WorldObject as GameObject, "RenderObject");
		if(child == null)
		{
			return null;
		}
		GameObject avatar = null;

		var zs = gs.fact.GetInstance<IZoneService>() as UnityZoneService;
		if(zs != null)
		{
			avatar = zs.SetupPlayerAvatar(gs);
			if(avatar != null)
			{
				GameObject child1 = GameObjectUtils.FindChild(avatar, "RenderObject");
				if(child1 != null)
				{
					var chAv = GameObjectUtils.FindChild(avatar, "avatar");
					if(chAv != null)
					{
						GameObject.Destroy(chAv);
					}
					GameObject wasHorse = monsterInController.WorldObject as GameObject;
					if(wasHorse != null)
					{
						wasHorse.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
						// The old render object is moved under the temporary avatar so that
						// destroying that avatar also disposes of it, while child1 has already
						// been moved out to the horse.
						child.transform.parent = avatar.transform;
						GameObjectUtils.AddToParent(child1, wasHorse);
						monsterInController.AnimalData = animal;
						var iMonstGenData = monsterInController.GenData as VhorseMonsterGenData;
						if(iMonstGenData != null)
						{
							iMonstGenData.Animal = animal;
						}
						monsterInController.GenData = monsterGenerationData;

						GameObject.Destroy(child);
						GameObject.Destroy(avatar);
						avatar = child1;
						if(child1.GetComponent<Renderer>() != null)
						{
							child1.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
							child1.GetComponent<Renderer>().receiveShadows = true;
						}

						// The horse is rebuilt with the new animal data; the animation is then
						// reset, speeds are recomputed from stats, and all screens are closed.
						FinalizeMonster(gs, monsterInController);
						var ca = GameObjectUtils.GetComponentNamed<MonsterAnimationController>(wasHorse, string.Empty);
						if(ca != null)
						{
							ca.ResetAnimation();
						}

						var horseMC = wasHorse.GetComponent<HorseMovementController>();
						if(horseMC != null)
						{
							horseMC.SetSpeedsBasedOnStats(true);
						}

						var screenService = gs.fact.GetInstance<IScreenService>();
						screenService.RemoveAllScreens(gs, true);
					}
				}
			}
		}
		return avatar;
	}

	//handler methods
	protected void OnDownloadHorse(GameState gs, string url, System.Object obj, System.Object data = null)
	{
		// Art-service callback. Without a GameObject and FullMonsterGenData it does nothing;
		// otherwise it records the art and continues the base setup.
		var go = obj as GameObject;
		var fmd = data as FullMonsterGenData;
		if(go == null || fmd == null)
		{
			return;
		}
		fmd.ArtInstance = go;

		AfterLoadArtInstance(gs, fmd);
	}

	/// <summary>
	/// Reuses any existing UnityWorldMonster on the art and adds a VhorseWorldMonster only when
	/// none is present.
	/// </summary>
	public override UnityWorldMonster AddWorldMonsterComponent(GameObject art)
	{
		if(art == null)
		{
			return null;
		}
		var worldMonst = art.GetComponent<UnityWorldMonster>();
		if(worldMonst != null)
		{
			return worldMonst;
		}
		return art.AddComponent<VhorseWorldMonster>();
	}

	/// <summary>
	/// Reuses any MovementController already on the art; otherwise a HorseMovementController is
	/// added.
	/// </summary>
	public override MovementController AddMovementController(GameObject art, bool isStartPlayer)
	{
		if(art == null)
		{
			return null;
		}
		var result = art.GetComponent<MovementController>();
		if(result != null)
		{
			return result;
		}
		return art.AddComponent<HorseMovementController>();
	}

	/// <summary>
	/// Scans every world monster and returns the first Animal whose Id matches; monsters without
	/// horse generation data are skipped.
	/// </summary>
	public Animal FindWorldAnimalById(GameState gs, long id)
	{
		var mons = GetMonsters(gs);
		if(mons == null)
		{
			return null;
		}
		foreach(string key in mons.Keys)
		{
			var monst = mons[key];
			VhorseMonsterGenData vmgd = monst.GenData as VhorseMonsterGenData;
			if(vmgd == null || vmgd.Animal == null)
			{
				continue;
			}
			if(vmgd.Animal.Id == id)
			{
				return vmgd.Animal;
			}
		}
		return null;
	}

	/// <summary>
	/// Same scan as FindWorldAnimalById, but it returns the matching monster's GameObject and
	/// considers only UnityWorldMonster entries.
	/// </summary>
	public GameObject GetWorldObjectById(GameState gs, long id)
	{
		var mons = GetMonsters(gs);
		if(mons == null)
		{
			return null;
		}
		foreach(string key in mons.Keys)
		{
			var monst = mons[key] as UnityWorldMonster;
			if(monst != null)
			{
				VhorseMonsterGenData vmgd = monst.GenData as VhorseMonsterGenData;
				if(vmgd == null || vmgd.Animal == null)
				{
					continue;
				}
				if(vmgd.Animal.Id == id)
				{
					return monst.gameObject;
				}
			}
		}
		return null;
	}

	protected override void SetupWorldMonster(GameState gs, FullMonsterGenData fmd) 
	{
		if(gs == null || fmd == null || fmd.ArtInstance == null)
		{
			return;
		}
		var avatar = fmd.ArtInstance as GameObject;
		if(avatar == null)
		{
			return;
		}

		// The art is wrapped in a new root object whose name ends in "--" and a random number, so
		// that copies of the same art get distinct names. The art itself becomes "RenderObject",
		// the name ReplaceAvatar searches for. This must happen before the base setup runs.
		var rootObject = new GameObject();
		avatar.transform.parent = rootObject.transform;
		rootObject.name = avatar.name + "--" + rand.Next();
		//set mesh container to the proper gameobject
		avatar.name = "RenderObject";

		base.SetupWorldMonster(gs, fmd);
	}

	public override void SetupExtraData(GameState gs, UnityWorldMonster monst, GameObject player, MoveToZoneData mtz)
	{
		if(gs == null || monst == null || player == null || mtz == null)
		{
			return;
		}

		var mtzCast = mtz as VhorseMoveToZoneData;
		if (mtzCast == null)
		{
			return;
		}

		// The animal comes from the zone-move data when it has one; otherwise a random loaded
		// animal is picked. With 3 full animals, for example, the index is 0, 1 or 2. Generation
		// data is attached only when an animal was found.
		Animal animal = null;
		if (mtzCast.Animal != null)
		{
			animal = mtzCast.Animal;
		}
		if(animal == null && gs.fullAnimals != null && gs.fullAnimals.Count > 0)
		{
			var rand = new System.Random();
			int zoneAIdx = rand.Next() % gs.fullAnimals.Count;
			animal = gs.fullAnimals[zoneAIdx].Data;
		}

		if(animal != null)
		{
			VhorseMonsterGenData vmgd = new VhorseMonsterGenData();
			vmgd.Animal = animal;
			monst.GenData = vmgd;
		}
	}
}
