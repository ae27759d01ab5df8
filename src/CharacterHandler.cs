/*
 * Dresses and animates one character avatar. ChangeItem loads an outfit prefab from an asset
 * bundle, and CreateCharacter instantiates it under m_MeshTransform. CreateCharacter also rebinds
 * the skinned mesh to the bones matched in Awake and puts a face material showing m_RenderTexture
 * into material slot 1. Each LateUpdate, DetectFaceChange turns the face bone's local scale into
 * eye (z) and mouth (y) frame indices and runs a random blink; any visible change sets
 * m_RenderAvatar, and RenderAvatar then redraws the face texture through CharacterManager.
 * Begin_Twitch starts an Invoke loop that plays random twitch animations while the idle animation
 * is playing.
 */
using System;
using BrivaRo.FFBundleManager;
using UnityEngine;

public class CharacterHandler : MonoBehaviour
{
	public Transform HeadBoneTransform
	{
		get
		{
			return this.m_HeadBoneTransform;
		}
	}

	public string CharacterName
	{
		get
		{
			return this.m_Name;
		}
		set
		{
			this.m_Name = value;
		}
	}

	public int CharacterIndex
	{
		get
		{
			// Hugolina is checked first because it also starts with hugo. For example, HugolinaRed
			// gives 1 and Hugo gives 0; any other name also gives 0.
			if (this.m_Name.ToLower().StartsWith("hugolina"))
			{
				return 1;
			}
			if (this.m_Name.ToLower().StartsWith("hugo"))
			{
				return 0;
			}
			return 0;
		}
	}

	public AnimationManager CharacterAnimationManager
	{
		get
		{
			return this.m_AnimationManager;
		}
		set
		{
			this.m_AnimationManager = value;
		}
	}

	public bool Loaded
	{
		get
		{
			return this.m_Loaded;
		}
	}

	public float Progress
	{
		get
		{
			if (this.m_Loaded)
			{
				return 1f;
			}
			// Returns 0 when no bundle load is pending, and 1 once CreateCharacter has finished.
			if (this.m_AssetBundleName == null)
			{
				return 0f;
			}
			return SingletonMonoBehaviour<AssetBundleManager>.Instance.GetLoadingProgress(this.m_AssetBundleName);
		}
	}

	public virtual void Awake()
	{
		OutfitItem outfitItem = base.GetComponent<OutfitItem>();
		if (outfitItem != null)
		{
			// Each name in OutfitItem.bones is matched to the first transform of that name under
			// m_RootBoneTransform. Names with no match leave a null slot. The array keeps the
			// bones order because CreateCharacter assigns it directly as the skinned mesh's bones.
			Transform[] childTransforms = this.m_RootBoneTransform.GetComponentsInChildren<Transform>();
			this.m_BoneList = new Transform[outfitItem.bones.Length];
			for (int i = 0; i < this.m_BoneList.Length; i++)
			{
				for (int j = 0; j < childTransforms.Length; j++)
				{
					if (childTransforms[j].name == outfitItem.bones[i])
					{
						this.m_BoneList[i] = childTransforms[j];
						break;
					}
				}
			}
		}
	}

	public virtual void Start()
	{
		switch (SingletonMonoBehaviour<PerformanceDetector>.Instance.performanceLevel)
		{
		case PerformanceDetector.PerformanceLevel.HIGH:
			// The face texture is 256 square on LOW and 512 otherwise, with a 16-bit depth buffer.
			this.m_RenderTexture = new RenderTexture(512, 512, 16);
			break;
		case PerformanceDetector.PerformanceLevel.MEDIUM:
			this.m_RenderTexture = new RenderTexture(512, 512, 16);
			break;
		case PerformanceDetector.PerformanceLevel.LOW:
			this.m_RenderTexture = new RenderTexture(256, 256, 16);
			break;
		case PerformanceDetector.PerformanceLevel.UNKNOWN:
			this.m_RenderTexture = new RenderTexture(512, 512, 16);
			break;
		}
		this.m_RenderTexture.Create();
		this.m_RenderTexture.name = "Avatar Render Texture";
		// A scale of 10 differs from any normal face bone scale, so the first DetectFaceChange
		// reads eye and mouth frames from the bone.
		this.m_OldFaceBoneScale = Vector3.one * 10f;
		this.DetectFaceChange();
		this.m_RenderAvatar = true;
		this.m_Blink = false;
		this.m_BlinkTimer = UnityEngine.Random.Range(this.m_EyesOpenMin, this.m_EyesOpenMax);
		this.m_OldMouthIndex = 0;
		this.ResetShadow();
		this.m_UVRefrence = SingletonMonoBehaviour<CharacterManager>.Instance.FindUVRefrence(this.m_UVRefrenceName);
		this.m_AnimationManager.PreLoadAnimation(null);
		// Runs after the render texture exists, so the face material instance created here gets it
		// as its main texture.
		this.UpdateManterials();
	}

	public virtual void LateUpdate()
	{
		// Blinking and frame detection advance only while the face bone is active and the mesh is
		// visible.
		if (this.m_FaceBoneTransform.gameObject.activeInHierarchy && this.m_SkinnedMeshRenderer != null && this.m_SkinnedMeshRenderer.isVisible)
		{
			this.DetectFaceChange();
		}
		if (this.m_RenderAvatar || this.m_StoreRenderAvatar)
		{
			this.RenderAvatar();
			if (this.m_StoreRenderAvatar)
			{
				this.m_StoreRenderAvatar = false;
				this.StoreRenderTexture();
			}
		}
	}

	public virtual void OnDestroy()
	{
		// Unload runs first because it reads the renderer's shared assets. The texture and
		// material instance created by this handler are destroyed separately.
		this.Unload();
		if (this.m_RenderTexture != null)
		{
			UnityEngine.Object.Destroy(this.m_RenderTexture);
		}
		if (this.m_FaceMaterialInstance != null)
		{
			UnityEngine.Object.Destroy(this.m_FaceMaterialInstance);
		}
		this.UnloadCharacter_Invoke();
	}

	private void Unload()
	{
		// Assets are left loaded when this outfit is CharacterManager's CurrentOutfit or
		// OppositOutfit. Only material 0 is unloaded, because slot 1 holds the face instance that
		// OnDestroy destroys.
		if (this.m_SkinnedMeshRenderer != null && this.m_SkinnedMeshRenderer.sharedMaterials != null && this.m_LoadedOutfitName != SingletonMonoBehaviour<CharacterManager>.Instance.CurrentOutfit && this.m_LoadedOutfitName != SingletonMonoBehaviour<CharacterManager>.Instance.OppositOutfit)
		{
			Resources.UnloadAsset(this.m_SkinnedMeshRenderer.sharedMesh);
			Resources.UnloadAsset(this.m_SkinnedMeshRenderer.sharedMaterials[0].mainTexture);
			Resources.UnloadAsset(this.m_SkinnedMeshRenderer.sharedMaterials[0]);
		}
	}

	public virtual void OnApplicationFocus(bool lState)
	{
		if (lState)
		{
			// Requests a face redraw when focus returns.
			this.m_RenderAvatar = true;
		}
	}

	public virtual void OnApplicationPause(bool lState)
	{
		if (lState)
		{
			this.m_RenderAvatar = true;
		}
	}

	public virtual void DetectFaceChange()
	{
		if (this.m_FaceBoneTransform != null)
		{
			// m_BlinkTimer counts down the current open or closed period. When it expires, the
			// blink state flips and a new random period starts.
			this.m_BlinkTimer -= Time.deltaTime;
			if (this.m_BlinkTimer <= 0f)
			{
				this.m_Blink = !this.m_Blink;
				if (this.m_Blink)
				{
					this.m_BlinkTimer = UnityEngine.Random.Range(this.m_EyesBlinkMin, this.m_EyesBlinkMax);
					if (this.m_CurrentEyeIndex != 0)
					{
						// While blinking, eye frame 0 is shown.
						this.m_CurrentEyeIndex = 0;
						this.m_RenderAvatar = true;
					}
				}
				else
				{
					this.m_BlinkTimer = UnityEngine.Random.Range(this.m_EyesOpenMin, this.m_EyesOpenMax);
					if (this.m_EyeIndex < 0)
					{
						// On reopening, if no new eye frame is pending, the last committed frame
						// is restored.
						this.m_EyeIndex = this.m_OldEyeIndex;
					}
				}
			}
			if (Mathf.Abs(this.m_OldFaceBoneScale.z - this.m_FaceBoneTransform.localScale.z) >= 0.01f)
			{
				// A z change of at least 0.01 sets a pending eye frame of round(abs(z*10)) - 1,
				// clamped to the texture range; z = 0.3 gives 2. The frame is committed by the
				// else branch on a later frame once the scale stops changing, and is deferred
				// while blinking.
				this.m_EyeIndex = Mathf.Clamp(Mathf.RoundToInt(Mathf.Abs(this.m_FaceBoneTransform.localScale.z * 10f)) - 1, 0, this.m_EyeTexture.Length - 1);
			}
			else if (!this.m_Blink && this.m_EyeIndex >= 0)
			{
				this.m_EyeIndex = Mathf.Clamp(this.m_EyeIndex, 0, this.m_EyeTexture.Length - 1);
				if (this.m_CurrentEyeIndex != this.m_EyeIndex)
				{
					this.m_RenderAvatar = true;
				}
				this.m_CurrentEyeIndex = (this.m_OldEyeIndex = this.m_EyeIndex);
				// -1 means no eye frame is pending.
				this.m_EyeIndex = -1;
			}
			if (Mathf.Abs(this.m_OldFaceBoneScale.y - this.m_FaceBoneTransform.localScale.y) >= 0.01f)
			{
				// Same mapping for the mouth from y, e.g. y = 0.1 gives frame 0. Mouth frames are
				// committed regardless of blinking.
				this.m_MouthIndex = Mathf.Clamp(Mathf.RoundToInt(Mathf.Abs(this.m_FaceBoneTransform.localScale.y * 10f)) - 1, 0, this.m_MouthTexture.Length - 1);
			}
			else if (this.m_MouthIndex >= 0)
			{
				this.m_MouthIndex = Mathf.Clamp(this.m_MouthIndex, 0, this.m_MouthTexture.Length - 1);
				if (this.m_CurrentMouthIndex != this.m_MouthIndex)
				{
					this.m_RenderAvatar = true;
				}
				this.m_CurrentMouthIndex = (this.m_OldMouthIndex = this.m_MouthIndex);
				this.m_MouthIndex = -1;
			}
			// Stored for the next call's change test.
			this.m_OldFaceBoneScale = this.m_FaceBoneTransform.localScale;
		}
	}

	public void RenderAvatar()
	{
		// The flag is cleared even when m_UVRefrence is null and nothing is drawn.
		this.m_RenderAvatar = false;
		this.m_RenderTexture.DiscardContents();
		if (this.m_UVRefrence != null)
		{
			// Segment material 3 takes the base face, 1 the eyes and 2 the mouth.
			this.m_SegmentMaterial[3].mainTexture = this.m_Face;
			this.m_SegmentMaterial[1].mainTexture = this.m_EyeTexture[this.m_CurrentEyeIndex];
			this.m_SegmentMaterial[2].mainTexture = this.m_MouthTexture[this.m_CurrentMouthIndex];
			// The UV reference object is active only around FaceRender.
			this.m_UVRefrence.SetActive(true);
			SingletonMonoBehaviour<CharacterManager>.Instance.FaceRender(this.m_RenderTexture);
			this.m_UVRefrence.SetActive(false);
		}
	}

	public void ResetFace()
	{
		this.m_BlinkTimer = 1f;
		this.m_Blink = false;
		// Sets pending eye frame 1 and mouth frame 0, which commit on the next DetectFaceChange.
		// The blink timer is set to one second.
		this.m_OldEyeIndex = (this.m_EyeIndex = 1);
		this.m_OldMouthIndex = (this.m_MouthIndex = 0);
		this.m_RenderAvatar = true;
	}

	private void StoreRenderTexture()
	{
	}

	private void ChangeFace(Vector3 lScale)
	{
		// Same index mapping as DetectFaceChange but without Abs, e.g. z = 0.2 gives eye frame 1.
		this.m_EyeIndex = Mathf.Clamp(Mathf.RoundToInt(lScale.z * 10f) - 1, 0, this.m_EyeTexture.Length - 1);
		this.m_MouthIndex = Mathf.Clamp(Mathf.RoundToInt(lScale.y * 10f) - 1, 0, this.m_MouthTexture.Length - 1);
		this.m_OldFaceBoneScale = lScale;
	}

	public void ResetShadow()
	{
		SingletonMonoBehaviour<HugoController>.Instance.m_FloorTransform.gameObject.SetActive(true);
		SingletonMonoBehaviour<HugoController>.Instance.m_FloorTransform.rotation = Quaternion.identity;
		// Records the position of HugoController's m_HugoTransform into m_ShadowPos.
		this.m_ShadowPos = SingletonMonoBehaviour<HugoController>.Instance.m_HugoTransform.position;
	}

	public void CharacterAdditiveColour(Color lColor)
	{
		if (this.m_SkinnedMeshRenderer != null)
		{
			// Renderer.materials gives per-renderer material instances. The colour is set on every
			// slot, including the face material.
			for (int i = 0; i < this.m_SkinnedMeshRenderer.materials.Length; i++)
			{
				this.m_SkinnedMeshRenderer.materials[i].SetColor("_FFAddativeColor", lColor);
			}
		}
	}

	public void CharacterTint(Color lColor)
	{
		if (this.m_SkinnedMeshRenderer != null)
		{
			for (int i = 0; i < this.m_SkinnedMeshRenderer.materials.Length; i++)
			{
				this.m_SkinnedMeshRenderer.materials[i].color = lColor;
			}
		}
	}

	public void ChangeItem(string lName, CharacterHandler.CharacterCallback lCallback = null)
	{
		// A call without a callback keeps any earlier one pending.
		if (lCallback != null)
		{
			this.m_Callback = lCallback;
		}
		// When the same outfit is already built, nothing loads and the callback is not called.
		// UnloadCharacter_Invoke empties m_OutfitName, so a later call with the same name loads
		// again.
		if (this.m_ClothingObject == null || this.m_OutfitName != lName)
		{
			this.m_OutfitName = lName;
			this.m_Loaded = false;
			// Setting this makes Progress report the bundle's loading progress.
			this.m_AssetBundleName = this.m_OutfitName;
			SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetAsync(this.m_OutfitName, "outfit", typeof(GameObject), 1, new Action<AssetBundleLoadedArgs>(this.OnItemLoadComplete));
		}
	}

	protected virtual void OnItemLoadComplete(AssetBundleLoadedArgs obj)
	{
		bool success = false;
		AssetBundleLoadAssetOperation assetBundleLoadAssetOperation = obj.operation as AssetBundleLoadAssetOperation;
		// Counts as failed when the operation is not an asset load or when the bundle is null; the
		// latter also logs and unloads the bundle.
		if (assetBundleLoadAssetOperation != null)
		{
			if (obj.loadedBundle == null)
			{
				string downloadError = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDownloadError(obj.bundleName);
				Debug.LogError("OnItemLoadComplete = " + downloadError);
				SingletonMonoBehaviour<AssetBundleManager>.Instance.UnloadAssetBundle(this.m_OutfitName);
			}
			else
			{
				success = true;
				this.m_AssetBundle = assetBundleLoadAssetOperation.GetAsset<GameObject>();
				// With no callback, the character is built and shown at once. With a callback, the
				// caller must call CreateCharacter.
				if (this.m_Callback == null)
				{
					this.CreateCharacter(true);
				}
			}
		}
		this.DoCallback(success);
	}

	private void DoCallback(bool lSuccess)
	{
		if (this.m_Callback != null)
		{
			this.m_Callback(this, lSuccess);
			// Cleared after the call, so each callback fires at most once.
			this.m_Callback = null;
		}
	}

	public void CreateCharacter(bool lShow)
	{
		// Does nothing unless a loaded prefab is waiting. Clearing m_AssetBundle below makes a
		// second call a no-op.
		if (this.m_AssetBundle != null)
		{
			if (this.m_ClothingObject != null)
			{
				// The old outfit's assets are unloaded before its object is destroyed.
				this.Unload();
				UnityEngine.Object.Destroy(this.m_ClothingObject);
				this.m_ClothingObject = null;
			}
			this.m_ClothingObject = UnityEngine.Object.Instantiate<GameObject>(this.m_AssetBundle);
			if (this.m_MeshTransform != null && this.m_ClothingObject != null)
			{
				Generic.ObjectAttach(this.m_ClothingObject.transform, this.m_MeshTransform);
				Generic.ForceLayer(this.m_ClothingObject, this.m_MeshTransform.gameObject.layer);
				this.m_SkinnedMeshRenderer = this.m_ClothingObject.GetComponentInChildren<SkinnedMeshRenderer>();
				if (this.m_SkinnedMeshRenderer != null)
				{
					this.m_SkinnedMeshRenderer.rootBone = this.m_RootBoneTransform;
					// Points the new mesh at this character's bones from Awake, so it follows the
					// existing skeleton.
					this.m_SkinnedMeshRenderer.bones = this.m_BoneList;
					this.UpdateManterials();
				}
				this.Show(lShow);
			}
			this.m_Loaded = true;
			this.m_AssetBundle = null;
			this.m_AssetBundleName = null;
			// Unload later compares this name with CharacterManager's outfits.
			this.m_LoadedOutfitName = this.m_OutfitName;
			// Schedules the bundle unload through InvokeFrameFF with 1.
			this.InvokeFrameFF("UnloadCharacter_Invoke", 1);
		}
	}

	public void UnloadCharacter_Invoke()
	{
		// An empty name does nothing, so a second call after the bundle is unloaded has no effect.
		if (!string.IsNullOrEmpty(this.m_OutfitName))
		{
			SingletonMonoBehaviour<AssetBundleManager>.Instance.UnloadAssetBundle(this.m_OutfitName);
			this.m_OutfitName = string.Empty;
		}
	}

	public Transform GetBone(string lBonePath)
	{
		// The path is relative to this transform; FindChild returns null when there is no match.
		return base.transform.FindChild(lBonePath);
	}

	private void UpdateManterials()
	{
		if (this.m_SkinnedMeshRenderer != null)
		{
			// The sharedMaterials getter returns an array copy, so the edited array must be
			// assigned back. At least two slots are required.
			Material[] sharedMaterials = this.m_SkinnedMeshRenderer.sharedMaterials;
			Material material = sharedMaterials[0];
			material.name = material.name + " " + Time.realtimeSinceStartup;
			// The instance is created once and reused for every later outfit.
			if (this.m_FaceMaterialInstance == null)
			{
				this.m_FaceMaterialInstance = new Material(this.m_FaceMaterial);
				this.m_FaceMaterialInstance.mainTexture = this.m_RenderTexture;
			}
			this.m_FaceMaterialInstance.name = this.m_FaceMaterial.name + " " + Time.realtimeSinceStartup;
			sharedMaterials[1] = this.m_FaceMaterialInstance;
			this.m_SkinnedMeshRenderer.sharedMaterials = sharedMaterials;
		}
	}

	public void Show(bool lShow)
	{
		if (this.m_MeshTransform != null && this.m_MeshTransform.gameObject != null)
		{
			this.m_MeshTransform.gameObject.SetActive(lShow);
		}
	}

	public void Begin_Twitch(TwitchInfo lTwitchInfo)
	{
		this.m_CurrentTwitch = lTwitchInfo;
		this.m_OutfitTwitchAnimations = new ShuffleBag<string>(this.m_CurrentTwitch.m_TwitchList);
		// The first twitch check comes after a random delay.
		base.Invoke("TwitchInvoke", this.m_CurrentTwitch.RandomTIme());
	}

	public void End_Twitch()
	{
		// Cancelling the pending invoke stops the loop, because only TwitchInvoke reschedules
		// itself.
		base.CancelInvoke("TwitchInvoke");
		this.m_OutfitTwitchAnimations = null;
		this.m_CurrentTwitch = null;
	}

	private void TwitchInvoke()
	{
		if (this.m_CurrentTwitch != null)
		{
			// Twitches play only over the idle animation; otherwise the check retries after a
			// random delay.
			if (this.m_AnimationManager.IsPlaying(this.m_CurrentTwitch.m_IdleAnimation))
			{
				string twitchAnimation = this.m_OutfitTwitchAnimations.Next();
				this.m_AnimationManager.PlayAnimation(twitchAnimation, false);
				this.m_AnimationManager.PlayAnimationQueued(this.m_CurrentTwitch.m_IdleAnimation);
				// The next check waits for the twitch length plus a random delay, e.g. 1.5 s plus
				// 3 s gives 4.5 s.
				base.Invoke("TwitchInvoke", this.m_AnimationManager.AnimationTime(twitchAnimation) + this.m_CurrentTwitch.RandomTIme());
			}
			else
			{
				base.Invoke("TwitchInvoke", this.m_CurrentTwitch.RandomTIme());
			}
		}
	}

	public Texture2D m_Face;

	/// <summary>
	/// Indexed by the eye frame; frame 0 is shown during blinks.
	/// </summary>
	public Texture2D[] m_EyeTexture;

	public Texture2D[] m_MouthTexture;

	/// <summary>
	/// Range of the closed-eye period, in seconds.
	/// </summary>
	public float m_EyesBlinkMin;

	public float m_EyesBlinkMax;

	/// <summary>
	/// Range of the open-eye period, in seconds.
	/// </summary>
	public float m_EyesOpenMin;

	public float m_EyesOpenMax;

	public SkinnedMeshRenderer m_SkinnedMeshRenderer;

	[Header("- Bone Transforms -")]
	public Transform m_ShadowBoneTransform;

	public Transform m_FaceBoneTransform;

	public Transform m_HeadBoneTransform;

	public Transform m_MeshTransform;

	public Transform m_RootBoneTransform;

	[Header("- Materials -")]
	public Material m_FaceMaterial;

	/// <summary>
	/// Slots 1, 2 and 3 receive the eye, mouth and face textures in RenderAvatar.
	/// </summary>
	public Material[] m_SegmentMaterial;

	[Header("- Animation -")]
	public AnimationManager m_AnimationManager;

	public ShuffleBag<string> m_OutfitTwitchAnimations;

	public string m_UVRefrenceName = string.Empty;

	private int m_CurrentMouthIndex;

	private int m_CurrentEyeIndex;

	private bool m_Blink;

	private float m_BlinkTimer;

	private bool m_RenderAvatar;

	private bool m_StoreRenderAvatar;

	private RenderTexture m_RenderTexture;

	private GameObject m_UVRefrence;

	private GameObject m_ClothingObject;

	private Transform[] m_BoneList;

	private TwitchInfo m_CurrentTwitch;

	private CharacterHandler.CharacterCallback m_Callback;

	protected bool m_Loaded;

	/// <summary>
	/// -1 means no mouth frame is waiting to be committed.
	/// </summary>
	private int m_MouthIndex = -1;

	private int m_OldMouthIndex = -1;

	private int m_EyeIndex = -1;

	private int m_OldEyeIndex = -1;

	private bool m_FaceChangeEnabled = true;

	private Vector3 m_OldFaceBoneScale = Vector3.zero;

	private string m_Name = string.Empty;

	private string m_OutfitName = string.Empty;

	private string m_LoadedOutfitName = string.Empty;

	/// <summary>
	/// Holds the loaded outfit prefab between OnItemLoadComplete and CreateCharacter.
	/// </summary>
	private GameObject m_AssetBundle;

	private string m_AssetBundleName;

	private Material m_FaceMaterialInstance;

	protected Vector3 m_ShadowPos = Vector3.zero;

	/// <summary>
	/// Receives the handler and whether the outfit load succeeded.
	/// </summary>
	public delegate void CharacterCallback(CharacterHandler lCharacter, bool lSuccess);
}
