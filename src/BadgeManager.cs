/*
 * Tracks notification badges along chains of screen-and-button steps. A caller starts a BadgePath
 * with BadgeManager.AddPath, adds more steps with BadgePath.AddPath, then calls FinalizePath.
 * FinalizePath swaps each step's reference for a shared one keyed by screen and button name, then
 * stores the path unless an equal one is already held. When the UI enables a panel, every stored
 * path attaches badges for its steps on that panel. A step shows only while it and every earlier
 * step pass their callbacks, and clearing a last-step badge removes the path and releases its
 * references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BadgeManager : SingletonMonoBehaviour<BadgeManager>
{

	/// <summary>
	/// One step of a path: a shared screen and button reference plus an optional callback that can
	/// hide this step; two steps are equal when screen and button names match, whatever their
	/// callbacks.
	/// </summary>
	public class ScreenButtonReferenceWithCallback
	{
		public delegate bool IsBadgeVisible(ScreenButtonReference screenRef);

		public class ScreenButtonReference
		{
			public string ScreenName;
			public string ButtonName;

			private BadgeComponent[] _badgeComponent;

			/// <summary>
			/// Registry holding one reference per screen and button name pair, shared by every
			/// path; entries join through MergeScreenReference and leave when their last path
			/// releases them.
			/// </summary>
			private static List<ScreenButtonReference> m_activeReferences = new List<ScreenButtonReference>();
			public ScreenButtonReference(string pScreenName,string pButtonName)
			{
				ScreenName = pScreenName;
				ButtonName = pButtonName;

			}

			/// <summary>
			/// True if at least one path holding this reference has every step from its start up to
			/// this reference passing its callback.
			/// </summary>
			public bool IsActive
			{
				get
				{
					for (int i = 0; i < _refCountList.Count; i++)
					{
						var path = _refCountList[i];
						if(path.IsActive(this))
						{
							return true;
						}
					}
					return false;
				}
				
			}

			/// <summary>
			/// Re-queries the panel on every read, collecting badge components (inactive ones
			/// included) whose identifier equals ButtonName, and as a side effect shows or hides
			/// each one by IsActive.
			/// </summary>
			public BadgeComponent[] m_BadgeComponent
			{
				get
				{
					var lScreen = SingletonMonoBehaviour<UI>.Instance.GetPanel(ScreenName);
					_badgeComponent = lScreen.GetComponentsInChildren<BadgeComponent>(true).Where(c => c.BadgeIdentifier == ButtonName).ToArray();
					for (int i = 0; i < _badgeComponent.Length; i++)
					{
						if(_badgeComponent[i]!=null)
						{
							_badgeComponent[i].MakeActive(IsActive);
						}
						
					}
					return _badgeComponent;
				}
			}

			private List<BadgePath> _refCountList = new List<BadgePath>();
			/// <summary>
			/// Starts from the number of holding paths and subtracts one for each path not active
			/// for this reference; for example three paths with the second inactive give 2.
			/// </summary>
			public int RefCount
			{
				get
				{
					var lRet = _refCountList.Count;
					for (int i = 0; i < _refCountList.Count; i++)
					{
						var ref_ = _refCountList[i];
						if(!ref_.IsActive(this))
						{
							lRet--;
						}
					}
					return lRet;
				}
			}

			private void AddRef(BadgePath pPath)
			{
				_refCountList.Add(pPath);
			}

			/// <summary>
			/// Once no path holds this reference it leaves the registry, so a later merge with the
			/// same names registers a new instance.
			/// </summary>
			public void RemoveRef(BadgePath pPath)
			{
				_refCountList.Remove(pPath);
				if(_refCountList.Count==0)
				{
					m_activeReferences.Remove(this);
				}
			}

			/// <summary>
			/// Returns the registered reference with matching names after adding pPath to it and
			/// refreshing its badges; only when none exists is pInRef itself registered, so callers
			/// must keep the returned instance.
			/// </summary>
			public static ScreenButtonReferenceWithCallback.ScreenButtonReference MergeScreenReference(ScreenButtonReferenceWithCallback.ScreenButtonReference pInRef, BadgePath pPath)
			{
				for (int i = 0; i < m_activeReferences.Count; i++)
				{
					if (pInRef.ScreenName == m_activeReferences[i].ScreenName && pInRef.ButtonName == m_activeReferences[i].ButtonName)
					{
						m_activeReferences[i].AddRef(pPath);
						if(m_activeReferences[i].m_BadgeComponent!=null)
						{
							for (int j = 0; j < m_activeReferences[i].m_BadgeComponent.Length; j++)
							{
								m_activeReferences[i].m_BadgeComponent[j].MakeActive(m_activeReferences[i].IsActive);
							}
							
						}

						return m_activeReferences[i];
					}
				}
				//add new
				m_activeReferences.Add(pInRef);
				pInRef.AddRef(pPath);
				return pInRef;
			}


			
		}
		private ScreenButtonReferenceWithCallback(string pScreenName, string pButtonName, IsBadgeVisible pIsActive)
		{
			ScreenRef = new ScreenButtonReference(pScreenName, pButtonName);
			IsActiveCallback = pIsActive;
		}


		public ScreenButtonReference ScreenRef;
		public IsBadgeVisible IsActiveCallback;

		public bool IsActiveSelf
		{
			get
			{
				if(IsActiveCallback!=null)
				{
					if (!IsActiveCallback(ScreenRef))
					{
						return false;
					}
				}
				return true;
			}
		}

		public static ScreenButtonReferenceWithCallback CreateScreenReference(string pScreenName, string pButtonName, IsBadgeVisible pIsActive)
		{
			var lRet = new ScreenButtonReferenceWithCallback(pScreenName, pButtonName, pIsActive);
			return lRet;
		}

		public override bool Equals(object obj)
		{

			if (obj == null)
			{
				return false;
			}

			var other = obj as ScreenButtonReferenceWithCallback;
			if (other == null)
			{
				return false;
			}
			return other.ScreenRef.ButtonName == ScreenRef.ButtonName && other.ScreenRef.ScreenName == ScreenRef.ScreenName;
			
		}

		/// <summary>
		/// Replaces this step's reference with the shared one, so steps of different paths on the
		/// same button share one reference count.
		/// </summary>
		public void MergeScreenReference(BadgePath pPath)
		{
			ScreenRef = ScreenButtonReference.MergeScreenReference(ScreenRef, pPath);
		}

		
	}
	public enum EBadgeType
	{
		BasicBadge
	}

	public class BadgePath
	{
		List<ScreenButtonReferenceWithCallback> Path = new List<ScreenButtonReferenceWithCallback>();

		public BadgePath()
		{

		}
		/// <summary>
		/// Paths are equal when they have the same length and each step matches by screen and
		/// button name.
		/// </summary>
		public override bool Equals(object obj)
		{
			if(obj==null)
			{
				return false;
			}

			var other = obj as BadgePath;
			if(other == null)
			{
				return false;
			}

			if(other.Path.Count!=Path.Count)
			{
				return false;
			}

			for (int i = 0; i < Path.Count; i++)
			{
				var ours = Path[i];
				var theirs = other.Path[i];
				if(!theirs.Equals(ours))
				{
					return false;
				}
			}

			return true;
		}
		/// <summary>
		/// Returns this path so steps can be chained before FinalizePath.
		/// </summary>
		public BadgePath AddPath(string pScreenName, string pButtonName, ScreenButtonReferenceWithCallback.IsBadgeVisible pIsActive  = null)
		{
			Path.Add(ScreenButtonReferenceWithCallback.CreateScreenReference(pScreenName, pButtonName, pIsActive));
			return this;
		}

		internal void PanelEnabled(UIPanel obj)
		{
			var lShouldBeActive = false;
			for (int i = 0; i < Path.Count; i++)
			{
				var path = Path[i];

				if(obj.name == path.ScreenRef.ScreenName)
				{
					var badgeComponent = path.ScreenRef.m_BadgeComponent;
					if(badgeComponent==null || badgeComponent.Length==0)
					{
						continue;
					}
					// Once any matching step is inactive the flag stays set for later steps in
					// this call, so their badges are attached hidden.
					if(!path.ScreenRef.IsActive)
					{
						lShouldBeActive = true;
					}

					for (int j = 0; j < badgeComponent.Length; j++)
					{
						// A badge attaches to the component's own widget or else its first child
						// widget; components with neither are skipped.
						UIWidget lWidget = badgeComponent[j].GetComponent<UIWidget>();
						if(lWidget == null)
						{
							//Then get the first widget we can find in child
							var widgets = badgeComponent[j].GetComponentsInChildren<UIWidget>();
							if(widgets.Length>0)
							{
								lWidget = widgets[0];
							}

						}

						if(lWidget!=null)
						{
							badgeComponent[j].AttachBadge(lWidget, BadgeType, path.ScreenRef, !lShouldBeActive);
						}
						

					}

					// Badges of the last step end the path; clearing any of them runs PathCleared.
					if(i==Path.Count-1)
					{
						_endOfPath = badgeComponent;
						for (int j = 0; j < badgeComponent.Length; j++)
						{
							_endOfPath[j].OnClear = new Action<BadgeComponent>(PathCleared);
						}
						
					}
				}
			}
		}

		private BadgeComponent[] _endOfPath;
		private void PathCleared(BadgeComponent badge)
		{
			var result = Array.FindIndex(_endOfPath, (BadgeComponent b) => b == badge);
			if(result!=-1)
			{
				BadgeManager.Instance.RemoveBadgePath(this);
				_endOfPath = null;
			}
		}

		/// <summary>
		/// Releases this path from each step's shared reference, removing badges named after the
		/// button once no active path holds that reference.
		/// </summary>
		public void RemoveAllBadges()
		{
			for (int i = 0; i < Path.Count; i++)
			{
				var path = Path[i];
				path.ScreenRef.RemoveRef(this);
				var badgeComponent = path.ScreenRef.m_BadgeComponent;
				if(badgeComponent!=null)
				{
					for (int j = 0; j < badgeComponent.Length; j++)
					{
						if(badgeComponent[j].name == path.ScreenRef.ButtonName && path.ScreenRef.RefCount==0)
						{
							badgeComponent[j].RemoveBadge();
						}
					}
				}
			}
		}

		public EBadgeType BadgeType;

		/// <summary>
		/// After the first inactive step every later step's badges are hidden, and each remaining
		/// badge also needs its own reference to be active.
		/// </summary>
		public void RefreshBadgeVisibility()
		{
			bool lInActive = false;
			for (int i = 0; i < Path.Count; i++)
			{
				var path = Path[i];

				if (!path.ScreenRef.IsActive)
				{
					lInActive = true;
				}


				if (path.ScreenRef.m_BadgeComponent!=null)
				{
					for (int j = 0; j < path.ScreenRef.m_BadgeComponent.Length; j++)
					{
						path.ScreenRef.m_BadgeComponent[j].MakeActive(!lInActive && path.ScreenRef.IsActive);
					}
					
				}

			}
		}

		/// <summary>
		/// Merging happens only for a path not yet stored, so finalizing an equal path twice leaves
		/// reference counts unchanged.
		/// </summary>
		internal void FinalizePath()
		{
			if(!BadgeManager.Instance.HasMatchingPath(this))
			{
				for (int i = 0; i < Path.Count; i++)
				{
					Path[i].MergeScreenReference(this);
				}
				BadgeManager.Instance.StorePath(this);
			}
			



		}

		/// <summary>
		/// Checks the step holding screenButtonReference and all steps before it; if the reference
		/// is not on this path the index is -1 and the result is true.
		/// </summary>
		internal bool IsActive(ScreenButtonReferenceWithCallback.ScreenButtonReference screenButtonReference)
		{
			var lIndex = Array.FindIndex(Path.ToArray(), p => p.ScreenRef == screenButtonReference);
			for (int i = lIndex; i >= 0; i--)
			{
				if(!Path[i].IsActiveSelf)
				{
					return false;
				}
			}
			return true;
		}
	}

	public GameObject basicBadge;
	// Use this for initialization
	public void Start()
	{
		SingletonMonoBehaviour<UI>.Instance.OnPanelEnabled += PanelEnabledCallback;
	}

	List<BadgePath> _paths = new List<BadgePath>();
	/// <summary>
	/// Builds a path with its first step but does not store it; storage happens in FinalizePath.
	/// </summary>
	public BadgePath AddPath(string pScreenName, string pButtonName, EBadgeType pType, ScreenButtonReferenceWithCallback.IsBadgeVisible pIsActive = null)
	{
		var lRetPath = new BadgePath() { BadgeType = pType };
		return lRetPath.AddPath(pScreenName, pButtonName, pIsActive);
	}


	public void RefreshBadgesForScreen(UIPanel obj)
	{

		for (int i = 0; i < _paths.Count; i++)
		{
			var path = _paths[i];

			path.PanelEnabled(obj);
		}
	}

	public void RefreshBadgeVisibility()
	{
		for (int i = 0; i < _paths.Count; i++)
		{
			var path = _paths[i];

			path.RefreshBadgeVisibility();
		}
	}

	private void PanelEnabledCallback(UIPanel obj)
	{
		RefreshBadgesForScreen(obj);
	}

	/// <summary>
	/// The path is dropped before its badges are released, so later panel events no longer touch
	/// it.
	/// </summary>
	public void RemoveBadgePath(BadgePath path)
	{
		_paths.Remove(path);
		path.RemoveAllBadges();
	}

	internal void StorePath(BadgePath badgePath)
	{
		if(!HasMatchingPath(badgePath))
		{
			_paths.Add(badgePath);
		}
		

	}

	public bool HasMatchingPath(BadgePath badgePath)
	{
		for (int i = 0; i < _paths.Count; i++)
		{
			if(_paths[i].Equals(badgePath))
			{
				return true;
			}
		}
		return false;
	}
}
