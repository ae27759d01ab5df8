/*
 * Queues requested in-game messages and shows each one on a screen that declares a matching
 * message space, choosing by the order of MessagePriorities. CreateMessage notifies the message
 * panels and queues at most one entry per type. Update, TryShowMessage or
 * TryPrepareNextMessageScreen then take the highest-priority queued message that passes the space
 * limit, blackout, run-count, first-visit and tutorial rules, move it to the active list, and show
 * its screen. When that panel is disabled, the message leaves the active list and its close time
 * is stored for the blackout check. Server config can override limits, flags and ordering.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using UnityEngine;
using UnityEngine.Serialization;
using Debug = UnityEngine.Debug;

namespace MessageScreens
{
	public class MessageManager : SingletonMonoBehaviour<MessageManager>
	{
		/// <summary>
		/// Pending messages waiting for a suitable space; CreateMessage keeps at most one entry per
		/// type name.
		/// </summary>
		private List<MessageManager.MessageData> _messageQueue = new List<MessageManager.MessageData>();
		/// <summary>
		/// Messages already taken for display. They leave this list when their panel is disabled,
		/// when TestMessage clears it, or when a delayed show finds the space unavailable.
		/// </summary>
		private List<MessageManager.MessageData> _activeMessages = new List<MessageManager.MessageData>();

		/// <summary>
		/// Inspector-set space definitions. The runtime models hold these same objects, so server
		/// overrides written here also reach the models.
		/// </summary>
		public MessageManager.MessageSpaceData[] m_MsgSpaceData;
		MessageManager.MessageSpaceModel[] m_MsgSpaces; // Runtime versions of m_MsgSpaceData, allowing us to track state. 

		/// <summary>
		/// Cleared whenever new server values arrive, so the next MarkSpaceAsVisited applies the
		/// overrides again.
		/// </summary>
		bool m_CheckedServerOverrides = false;

		/// <summary> Manually request a particular message type and bypass some rules. This will be shown regardless of the max messages per space. </summary>
		string debugPrioritisePanel;
		bool m_TutorialComplete;

		/// <summary>
		/// Order matters: index 0 is tried first. TryUpdateServerOverrides can replace the whole
		/// list with one in the server's order.
		/// </summary>
		[FormerlySerializedAs("MessageTypes")]
		public List<MessageManager.MessageTypeData> MessagePriorities; //this is our master priorities list, ordered by priority. Has the message categories in it as well as what spaces they could appear in in the first list.

		/// <summary>
		/// Linear search that returns the first definition with exactly this name, or null.
		/// </summary>
		public MessageManager.MessageSpaceData FindMsgSpaceData(string lSpaceName)
		{
			for( int i=0;i < m_MsgSpaceData.Length; i++)
			{
				if( m_MsgSpaceData[i].m_SpaceName == lSpaceName)
					return m_MsgSpaceData[i];
			}
			return null;
		}

		/// <summary>
		/// Same search over the runtime models built in Start; returns the first exact match or
		/// null.
		/// </summary>
		public MessageManager.MessageSpaceModel FindMsgSpace( string lSpaceName)
		{
			for( int i=0;i < m_MsgSpaces.Length; i++)
			{
				if( m_MsgSpaces[i].SpaceName == lSpaceName)
					return m_MsgSpaces[i];
			}
			return null;
		}

		public bool TutorialComplete { get { return m_TutorialComplete; }}

        public void Start()
		{
			// The disabled event is what closes an active message and records its close time; the
			// enabled handler does nothing.
			UIBase<UI>.Instance.OnPanelEnabled += this.UIPanelEnabled;
			UIBase<UI>.Instance.OnPanelDisabled += this.UIPanelDisabled;
			CreateMessageSpacesFromData();

			// Monitor for updates to the server values
			HTR2GlobalConfig.Instance.OnValuesUpdated += ()=>{
				m_CheckedServerOverrides = false;		// A new values update has been received, so check for overrides again				
			};


			// Error checking
			for( int typeIndex = 0; typeIndex < MessagePriorities.Count; typeIndex++)
			{				
				// Validation only: logs each screen entry whose panel name cannot be found, but
				// leaves it in place.
				MessageTypeData type = MessagePriorities[typeIndex];
				for( int spaceIndex = 0; spaceIndex < type.screenData.Count; spaceIndex++)
				{
					ScreenData spaceData = type.screenData[ spaceIndex];					

					if( !string.IsNullOrEmpty(spaceData.messagePanelName))
					{
                        if (UI.Instance.GetPanel(spaceData.messagePanelName) == null)
						{
							Debug.LogError( String.Format("[MessageMgr] Could not find message panel with name: {0} for space: {1} in messageType:{2}", spaceData.messagePanelName, spaceData.presentationSpaceName, type.typeName));
						}
					}
				}
			}
		}

		private void CreateMessageSpacesFromData()
		{
			m_MsgSpaces = new MessageManager.MessageSpaceModel[ m_MsgSpaceData.Length];
			for( int i=0; i < m_MsgSpaceData.Length; i++)
			{
				m_MsgSpaces[ i] = new MessageManager.MessageSpaceModel(m_MsgSpaceData[i]);
			}
		}

        private void UIPanelDisabled(UIPanel pPanel)
		{
			for (int i = this._activeMessages.Count; --i >= 0;) // Iterative active message backwards so we can remove from it
			{
				if (this._activeMessages[i].messagePanelName == pPanel.name)
				{
					// Stores the close time as milliseconds since the Unix epoch under "MM_" plus
					// the type name. ReadyToDisplayMessage reads this key to enforce
					// displayBlackout.
					SingletonMonoBehaviour<User>.Instance.SetSetting("MM_" + this._activeMessages[i].messageTypeName, (long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds);
					this._activeMessages.RemoveAt(i);
				}
			}
		}

		private void UIPanelEnabled( UIPanel pPanel)
		{
		}

		public void CreateMessage(string pMessageTypeName)
		{
			CreateMessage(pMessageTypeName, null);
		}

		/// <summary>
		/// Unknown type names are logged and dropped. Every enabled screen's panel receives
		/// MessageSetup before the duplicate check, so a repeated request still reaches the panels
		/// even though the queue keeps only the first entry.
		/// </summary>
		public void CreateMessage(string pMessageTypeName, object pMessageData)
		{
			MessageTypeData msgTypeData = MessagePriorities.Find((MessageTypeData t) => t.typeName == pMessageTypeName); 
			if( msgTypeData == null)
			{
				Debug.LogError("[MessageManager] Unknown messageType: " + pMessageTypeName);
				return;
			}

			// Generate data for this message or allow one passed in
			MessageData msg = new MessageData(){ messageTypeName = pMessageTypeName, messageData = pMessageData};
						
			// Let the panels know they have a new pending message
			for( int i = 0; i < msgTypeData.screenData.Count; i++)
			{
				if(msgTypeData.screenData[i].enabled)
				{
					if( !string.IsNullOrEmpty( msgTypeData.screenData[i].messagePanelName))
					{
						IMessage msgPanel = GetMessageInterface( msgTypeData.screenData[i].messagePanelName);
						if( msgPanel != null)
						{
							msgPanel.MessageSetup( msg);
						}
					}
					else
					{
						Debug.LogError( String.Format("[MessageMgr] Expected non-empty messagepanel name in ScreenData for space: {0} for messageType: {1}", msgTypeData.screenData[i].presentationSpaceName, msgTypeData.typeName));
					}
				}
			}			

			// Confirm the message is not already in queue
			foreach (var m in _messageQueue)
			{
				// If this type is already queued, nothing is added; the earlier entry and its
				// messageData stay as they were.
				if( m.messageTypeName == pMessageTypeName)
					return;
			}
			// Set message up for delivery
			_messageQueue.Add( msg);
		}

		/// <summary>
		/// Whether there is a debug-requested message currently waiting to be delivered.
		/// </summary>
		public bool IsDebugMessagePending { get{ return debugPrioritisePanel != null; } }

		/// <summary>
		/// Requests messages from the queue for the top screen's message space.
		/// </summary>
		public void Update()
		{
			if (this._messageQueue.Count == 0)
			{
				return;
			}

			if (UIScreen.TopScreen == null) {
				return;
			}
			var messageScreenSpace = UIScreen.TopScreen as IMessageManagerSpace;
			if (messageScreenSpace == null) {
				// top screen isnt a valid message space
				return;
			}

			if (!messageScreenSpace.AllowMessageManagerMessages) {
				// we are not accepting messages right now.
				return;
			}

			// If any active message has an enabled screen entry for this space, this waits until
			// that panel closes. As a result, a space shows one message at a time.
			for (int i = 0; i < this._activeMessages.Count; ++i)
			{
				MessageManager.ScreenData screenData = this._activeMessages[i].messagePriorityRef.FindScreenData(messageScreenSpace.MessageManagerSpaceName);
			
				if (screenData != null)
				{
					return;
				}
			}

			TryShowMessage(messageScreenSpace.MessageManagerSpaceName);

		}

		/// <summary>
		/// Returns true as soon as a message is taken, even when its screen will be shown later by
		/// the delayed callback. Returns false when the space name is unknown or no message
		/// qualifies.
		/// </summary>
		public bool TryShowMessage(string lSpaceName)
		{
			MessageManager.MessageSpaceModel lMessageSpace = FindMsgSpace( lSpaceName);

			MessageManager.MessageData msg;
			if( lMessageSpace != null && TryPrepareNextMessage(lMessageSpace, out msg))
			{				
				ScreenData screenData = msg.messagePriorityRef.FindScreenData(lSpaceName);
				if( screenData.showDelay > 0)
				{
					this.InvokeFF( "DelayedShowPanelCallback", screenData.showDelay, msg); // use ff invoke as normal coroutines dont survice timescale=0
				}
				else
				{
					msg.GetUIScreen().ShowMenu();
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// For callers that show the screen themselves: takes the next message as TryShowMessage
		/// does, but returns its UIScreen instead of showing it. Unknown space names are logged.
		/// </summary>
		public bool TryPrepareNextMessageScreen( string messageSpaceName, out UIScreen screenToShow)
		{
			MessageManager.MessageSpaceModel messageSpace = FindMsgSpace( messageSpaceName);
			if( messageSpace == null)
			{
				Debug.LogError("[MessageMgr] Unknown message space name:" + messageSpaceName);
				screenToShow = null;
				return false;
			}
			MessageManager.MessageData msg;
			if( TryPrepareNextMessage( messageSpace, out msg))
			{
				screenToShow = msg.GetUIScreen();
				return true;
			}
			screenToShow = null;
			return false;
		}

		// Check priorities list, from the top. Do a check, any in queue? Do we have max messages? Do a check then move down list to next priority.
		bool TryPrepareNextMessage(MessageManager.MessageSpaceModel lMessageSpace, out MessageManager.MessageData messageData)
		{
			if (this._messageQueue.Count > 0)
			{
				int lPriorityIndex = 0;
				int max = this.MessagePriorities.Count;

				// Check if we have a debug message request
				if( IsDebugMessagePending)
				{
					// Check for priority the message we should prioritise
					lPriorityIndex = this.MessagePriorities.FindIndex( (MessageTypeData t)=> { return t.typeName == debugPrioritisePanel; });

					if( lPriorityIndex != -1)
					{
						// Only look at priority messages down to this message type (used to debug a higher priority message type)
						max = lPriorityIndex + 1; 
					}
					else
					{
						// Could not find message request - mustve been a typo - cancel debug search request.
						lPriorityIndex = 0;
						debugPrioritisePanel =null;
					}
				}

				// With a debug request, both bounds point at the requested type, so only that
				// entry is checked; if it sits at index 3, i runs over 3 only. Otherwise every
				// priority from index 0 is tried in order.
				for (int i = lPriorityIndex; i < max; i++)
				{
					// Before the tutorial is complete, types without allowBeforeTutorial are
					// skipped unless a debug request is pending.
					if( !TutorialComplete 
						&& !MessagePriorities[i].allowBeforeTutorial 
						&& !IsDebugMessagePending)
					{
						continue; // SKip until tutorial complete
					}

					if( MessagePriorities[i].disabled)
					{
						continue; // Skip disabled messages
					}

					// Only enabled screen entries count, so a type with no enabled entry for this
					// space never shows here.
					MessageManager.ScreenData lScreenData = MessagePriorities[i].FindScreenData(lMessageSpace.SpaceName);

					if( lScreenData != null) // Right now the filter on space comes from the message types - eg the screens they allow.
						// Potential alternate approach thats cleaner but less data driven is to check spaces first then types
					{
						// Look for messages                        
						for (int j = 0; j < this._messageQueue.Count; j++)
						{
							messageData = this._messageQueue[j];

							// if the message type and priority message type match
							if (messageData.messageTypeName == MessagePriorities[i].typeName)
							{								
								// Stores the matched type on the message, so later reads of
								// messagePriorityRef skip the lookup by name.
								messageData.messagePriorityRef = MessagePriorities[i];

								// FYI: Important to note that if IsReadyToDisplay fails at any point the message will not be taken.
								// Especially later at the delay callback. The panel thats triggered it must be ready to resume at that queue position.
								if (lMessageSpace.MaxMessageCountReached() && !messageData.messagePriorityRef.ignoreMessageLimit)
								{									
									continue; // Try the other queues in the spot
								}
                                else if (ReadyToDisplayMessage(lMessageSpace, messageData, MessagePriorities[i], lScreenData))
                                {
                                    // UIPanelDisabled matches this panel name when the message
                                    // closes.
                                    messageData.messagePanelName = lScreenData.messagePanelName;                                                                     
                                                                    
									_activeMessages.Add(messageData);
                                    _messageQueue.Remove(messageData); 

									if( !messageData.messagePriorityRef.ignoreMessageLimit)
									{
										lMessageSpace.OnMessageShown();	// Only count messages that want to be countable.
									}

                                    IMessage msgPanel = GetMessageInterface(lScreenData.messagePanelName);
									msgPanel?.OnMessageManagerWillShow();

									// Clearing the debug request once its type is taken ends the
									// debug bypass of the display rules.
									if(debugPrioritisePanel == MessagePriorities[i].typeName)
									{
										debugPrioritisePanel = null;
									}

                                    return true;
                                }
								else if( messageData.messagePriorityRef.removeIfNotReady)
								{
									// We remove all older versions of the message that shouldnt be shown and dont respect being queued for later..
									_messageQueue.Remove(messageData);
									if( debugPrioritisePanel == MessagePriorities[i].typeName)
									{
										debugPrioritisePanel = null;
									}
									// Steps back so the element that shifted into slot j is not
									// skipped after the removal.
									j--;
								}
							}
						}
					}
				}
			}

			messageData = null;
			return false;
		}

		/// <summary>
		/// Starts from the panel's parent and searches upward for a UIScreen; returns null when the
		/// panel name is unknown.
		/// </summary>
		public UIScreen GetScreen( string panelName)
		{
            UIPanel panel = UI.Instance.GetPanel(panelName);
			if( panel == null)
				return null;
			return panel.transform.parent.GetComponentInParent<UIScreen>();
		}

		/// <summary>
		/// Called after showDelay. Shows the screen only if the top screen still accepts messages
		/// and the type has an enabled entry for that space. Otherwise the message goes back to the
		/// front of the queue, so it is the first candidate next time.
		/// </summary>
		public void DelayedShowPanelCallback( MessageManager.MessageData msg)
		{
			if( UIScreen.TopScreen != null)
			{
				IMessageManagerSpace messageContainerSpace = UIScreen.TopScreen as IMessageManagerSpace;
				if( messageContainerSpace != null
					&& messageContainerSpace.AllowMessageManagerMessages 
					&& msg.messagePriorityRef.FindScreenData(messageContainerSpace.MessageManagerSpaceName) != null)
				{
					msg.GetUIScreen().ShowMenu();
					return;
				}
			}

			// The panel is no longer ready to display - then dequeue and queue it again to push this message to the top of the line.
			_activeMessages.Remove(msg);
			if( !_messageQueue.Contains( msg))
			{
				_messageQueue.Insert( 0, msg);
			}
		}
	
        // Check if it has been long enough since the last time a panel was shown and if the user has seen this at least X times already
        // Eg. Don't show a min 3 Run'th message if the user has only seen it twice and done more than 3 runs.
        bool ReadyToDisplayMessage(MessageManager.MessageSpaceModel pMsgSpace, MessageManager.MessageData pMsg, MessageManager.MessageTypeData pMsgType, MessageManager.ScreenData pScreenData)
		{            
            if( !IsDebugMessagePending) // Ignore restrictions during debugging.
            {
                // First check if the time blackout is complete on this message  
                long lLastShownTick = 0;
                User.Instance.GetSetting("MM_" + pMsg.messageTypeName, out lLastShownTick);        
                long epoch = new DateTime(1970, 1, 1).Ticks;
                // The stored value is Unix milliseconds. Multiplying by TicksPerMillisecond
                // (10,000) and adding the epoch ticks rebuilds a UTC time, so a stored 0 maps to
                // 1970 and never blocks.
                DateTime lLastShownTime = new DateTime( (lLastShownTick * TimeSpan.TicksPerMillisecond) + epoch, DateTimeKind.Utc);

                // displayBlackout is in hours. With 24, a message closed 23 hours ago is refused
                // here, and one closed 25 hours ago passes.
                if( DateTime.UtcNow - lLastShownTime <= TimeSpan.FromHours(pMsgType.displayBlackout))
                {
                    return false;
                }

                // Now if the message has Run & Time elapsed restrictions check that now
                int numberOfRuns = 0;
                User.Instance.GetSetting("NumberOfRuns", out numberOfRuns);

                long firstLaunch = 0;
                User.Instance.GetSetting("FirstPlayedDate", out firstLaunch);
                // firstShownHours is turned into milliseconds before it is added; for example, 2
                // hours adds 7,200,000.
                long firstShownAtTime = firstLaunch + (long)(pMsgType.firstShownHours * 1000f * 60f * 60f); // Min time must have elapsed before seeing this message - relative to player FTUE time. 

                long lCurrTime = FuzzNetClient.FuzzNetTime.DateTimeToEpoch(DateTime.Now, false);

                // Both minimums must be met. With firstShownRuns 3 and 2 recorded runs, the
                // message is refused however much time has passed.
                if ( numberOfRuns < pMsgType.firstShownRuns
                    ||  lCurrTime < firstShownAtTime)
                {
                    return false;
                }

				// If there are multiple panels within one message, we only want to see the first panel on the first visit
				if( pMsgSpace.VisitCount <= 1 && !pScreenData.showOnFirstVisit)
				{
					return false;
				}
            }

			// when we first run GetUIScreen, we need our message ref working. Sometimes the object is destroyed on Load, so we reset our reference to the panel.
			IMessage msgPanel = GetMessageInterface( pScreenData.messagePanelName);
			if( msgPanel != null)
			{
				return msgPanel.ReadyToDisplayMessage();
			}

            return true;
        }

		/// <summary>
		/// Looks first for an IMessage UIScreen on the panel's parent, then for any IMessage
		/// component on the panel itself. Logs and returns null when neither exists or the panel is
		/// missing.
		/// </summary>
		IMessage GetMessageInterface( string messagePanelName)
		{
            UIPanel panel = UI.Instance.GetPanel(messagePanelName);
			if( panel != null)
			{
				if( panel.transform.parent)
				{
					UIScreen uiScreen = panel.transform.parent.GetComponent<UIScreen>();
					if( uiScreen && uiScreen is IMessage)
					{
						return (IMessage) uiScreen;
					}
				}

				// Else search components - this method is cleaner if the implementer is both the UIScreen and the message
				Component[] comps = panel.GetComponents<Component>();
				for( int i=0; i < comps.Length; i++)
				{
					if( comps[i] is IMessage)
					{
						return (IMessage) comps[i];
					}
				}

				Debug.LogError("[MessageMgr] Expected to find IMessage interface implemented on UIScreen with panel: " + messagePanelName);
			}
			else
			{
				Debug.LogError( "Unable to locate panel of name: " + messagePanelName); // The standard log is editor disabled
			}

			return null;
		}


		/// <summary>
		/// Sets whether the tutorial has been completed, which permits messages that are not allowed before the tutorial.
		/// </summary>
		public void SetTutorialComplete( bool lComplete)
		{			
			// TryPrepareNextMessage reads this on every pass to hold back types that lack
			// allowBeforeTutorial.
			m_TutorialComplete = lComplete;
		}

        /// <summary>
        /// Exact, case-sensitive lookup by type name, unlike _GetPriorityFromName, which ignores
        /// case.
        /// </summary>
        MessageTypeData LookupMessagePriority(string messageTypeName)
		{
			for (int i = 0; i < this.MessagePriorities.Count; i++)
			{
				if (this.MessagePriorities[i].typeName == messageTypeName)
				{
					return this.MessagePriorities[i];
				}
			}
			return null;
		}                
        
		/// <summary>
		/// Each visit raises VisitCount and resets the space's message count. It then applies
		/// server overrides if new values are pending.
		/// </summary>
		public void MarkSpaceAsVisited(string lMsgSpaceName)
		{
			MessageManager.MessageSpaceModel lMessageSpace = FindMsgSpace( lMsgSpaceName);
			if( lMessageSpace != null)
			{
				lMessageSpace.OnSpaceVisited();
			}
			else
			{
				Debug.LogError("[MessageMgr] ResetTriggerEvent Message space name is unknown:" + lMsgSpaceName);
			}

			TryUpdateServerOverrides();
		}

		/// <summary>
		/// Runs at most once per config update. The flag is set only when MessageManagementData is
		/// non-null, so a missing payload is tried again on the next visit.
		/// </summary>
		private void TryUpdateServerOverrides()
		{
			if( !m_CheckedServerOverrides)
			{
				Dictionary<string,object> lOverrides = SingletonMonoBehaviour<HTR2GlobalConfig>.Instance.MessageManagementData;
				if( lOverrides != null)
				{
					m_CheckedServerOverrides = true;
					if( lOverrides.ContainsKey("MessageSpaceData"))
					{
						List<object> lSpaceData = lOverrides["MessageSpaceData"] as List<object>;
						for( int i = 0; i < lSpaceData.Count; i++)
						{						
							Dictionary<string, object> lData = lSpaceData[i] as Dictionary<string, object>;
							string lName = lData["SpaceName"] as string;
							MessageManager.MessageSpaceData ourData = FindMsgSpaceData(lName);	
							if( ourData != null)
							{
								// The new maximum is written to the shared definition, so the
								// matching runtime model uses it on its next
								// MaxMessageCountReached check.
								ourData.m_MaxMessagesPerSpace = (int)( lData["MaxMessagesPerSpace"]).GetAsFloat(0);
							}
						}
					}

					if( lOverrides.ContainsKey("MessageData"))
					{
						List<object> lTypeData = lOverrides["MessageData"] as List<object>;
						// New collection to store list in server message priority order (ranked highest to lowest) in case server changes the ordering of these.
						List<MessageTypeData> newPriorityList = new List<MessageTypeData>();

						for( int i = 0; i < lTypeData.Count; i++)
						{						
							Dictionary<string, object> lData = lTypeData[i] as Dictionary<string, object>;
							string lMessageName = lData["MessageType"] as string;
							// Matches type names ignoring case; server entries with no local type
							// are ignored.
							var ourData = _GetPriorityFromName(lMessageName);					
							if( ourData != null)
							{                                
								// A missing Disabled key re-enables the type.
								if( lData.ContainsKey("Disabled"))
									ourData.disabled = bool.Parse( lData["Disabled"].ToString());
								else
									ourData.disabled = false;

								lData.SafeTryGet("MinHours", ref ourData.firstShownHours, true);
								lData.SafeTryGet("MinRuns", ref ourData.firstShownRuns, true);
								lData.SafeTryGet("FrequencyHours", ref ourData.displayBlackout, true);
								lData.SafeTryGet("AllowBeforeTutorial", ref ourData.allowBeforeTutorial, false);
								lData.SafeTryGet("IgnoreMessageLimit", ref ourData.ignoreMessageLimit, false);

								if( lData.ContainsKey("ScreenData"))
								{
									
									List<object> lScreenData = lData["ScreenData"] as List<object>;
									for( int sData = 0; sData < lScreenData.Count; sData++)
									{		
										Dictionary<string, object> lScreenDict = lScreenData[sData] as Dictionary<string, object>;								
										string spaceName = lScreenDict["SpaceName"] as string;
										// includeDisabled lets the server change entries that are
										// disabled locally, including turning Enabled back on.
										MessageManager.ScreenData screenData = ourData.FindScreenData(spaceName, true);
										if(screenData != null)
										{			
											lScreenDict.SafeTryGet("Enabled", ref screenData.enabled, true);
											lScreenDict.SafeTryGet("ShowOnFirstVisit", ref screenData.showOnFirstVisit, false);
											lScreenDict.SafeTryGet("ShowDelay", ref screenData.showDelay, false);
										}
									}
								}
								
								// Add potentially modified priority into our new ranking array.
								newPriorityList.Add( ourData);
							}
						}

						// Add unchanged items back into new rankng array. Nothing to do so long as we preserve the insert order.
						for (int i = 0; i < this.MessagePriorities.Count; i++)
						{
							// Local types the server did not list are added disabled after the
							// server's ordered ones. For example, local [A, B, C] with server [C,
							// A] becomes [C, A, B] with B disabled.
							if( !newPriorityList.Contains(this.MessagePriorities[i]))
							{
								this.MessagePriorities[i].disabled = true; // If server didnt ask for this message we assume they want it disabled.
								newPriorityList.Add(this.MessagePriorities[i]);
							}
						}

						// And set the playersidemessage priority list to the new list altogether.
                        MessagePriorities = newPriorityList;					
					}						
				}
			}
		}

		MessageManager.MessageTypeData _GetPriorityFromName( string lMessageName)
		{
			for( int i = 0; i < MessagePriorities.Count; i++)
			{
				if( MessagePriorities[i].typeName.Equals( lMessageName, StringComparison.OrdinalIgnoreCase))
				{
					return MessagePriorities[i];
				}
			}
			return null;
		}

        public void OnNewRunStarted()
        {
			// Increment the run count when ALL conditions have been met when a new run has started.
			if( SingletonMonoBehaviour<GameController>.Instance.tutorialComplete 
			    && UISingletonScreen<PurchaseTutorial>.Instance.IsTutorialComplete())
			{
				// The stored NumberOfRuns feeds the firstShownRuns check. Runs started before both
				// tutorials are finished are not counted.
				int newRunCount = User.Instance.IncrementSettingCloud("NumberOfRuns", 1); 
			}
        }

		/// <summary>
		/// Forces one type through. It sets the debug request, then hides and clears all active
		/// messages. The first screen whose panel has an IMessage has its space count reset and
		/// supplies test data. Finally the type is queued for the next Update.
		/// </summary>
		public void TestMessage( string messageType)
		{
			MessageTypeData msgData = LookupMessagePriority( messageType);
			if( IsDebugMessagePending)
			{
				Debug.LogWarning( "[MessageManager] Overriding debug prioritisePanel from:" + debugPrioritisePanel + " to " + messageType);
			}
			debugPrioritisePanel = messageType;
			// Force-close all active messages
			for (int i = this._activeMessages.Count; --i >= 0;) 
			{
				this._activeMessages[i].GetUIScreen().HideMenu();
			}
			_activeMessages.Clear();

			// We want to add this data to the head of queue.
			object testData = null;
			IMessage msgInterface = null;
			for( int i=0; i < msgData.screenData.Count; i++)
			{				
				msgInterface = GetMessageInterface( msgData.screenData[i].messagePanelName);
				if( msgInterface != null)
				{					
					MessageManager.MessageSpaceModel msgSpace = FindMsgSpace( msgData.screenData[i].presentationSpaceName);

					if( msgSpace != null)					
					{
						msgSpace.ResetMessageCount(); // Test messages dont respect message count rules, so issuing a test should reset the message counter.
					}
					msgInterface.OnTestMessage(out testData);
					break; // Test the first screen in the list
				}
				else
				{
					Debug.LogError( "[MessageManager] Expected Message Panel:" + msgData.screenData[i].messagePanelName + " to implement IMessage interface for message type:"+ messageType);
				}
			}
			// This next line will add the message to the queue and as it was just cleared out, it should appear next Update() if allowed.
			CreateMessage( messageType, testData);
		}

		#region DEBUG WINDOW

		public void ToggleDebugWindow()
		{
		}

		private static DebugWindow debugWin = new DebugWindow();

		private void DrawDebugWindow( int pWindowId)
		{
			if( debugWin.id == pWindowId)
			{
				GUILayout.BeginVertical( "Box");

				GUILayout.BeginVertical( "Box");
				GUILayout.Label("- Test Message Types -");
				GUILayout.Space(4);
				string[] messageTypeNames = MessagePriorities.Select( type => type.typeName).ToArray();
				// With -1 selected, SelectionGrid returns -1 until a button is clicked, then
				// returns that button's index.
				int idx = GUILayout.SelectionGrid( -1, messageTypeNames, 1);
				if( idx != -1)
				{
					TestMessage( messageTypeNames[ idx]);
				}
				GUILayout.EndVertical();				
				GUILayout.Space( 4);
				GUILayout.BeginVertical("Box");
					GUILayout.Label(String.Format("- Queue: {0}-", _messageQueue.Count));
					StringBuilder queueString = new StringBuilder();
					for( int i = 0; i < _messageQueue.Count; i++)
					{
						queueString.Append( _messageQueue[i].messageTypeName);
						queueString.Append( ", ");
					}
					GUILayout.Label( queueString.ToString());
				GUILayout.EndVertical();
				
				if( GUILayout.Button("Close"))
				{
					ToggleDebugWindow();
				}
					
				GUILayout.EndVertical();
				GUI.DragWindow();	
			}
		}

		[ContextMenu("Log Active messages & queued")]
		public void LogTest()
		{
			Debug.Log( "[MessageMgr] Active:" + string.Join( ", ", this._activeMessages.Select( data => data.messageTypeName).ToArray()) + " \t Queue: " + string.Join( ", ", this._messageQueue.Select( data => data.messageTypeName).ToArray()));
		}

		#endregion

		/// <summary>
		/// Output information to the desktop log.
		/// </summary>
		/// <param name="lLog">An informational message.</param>
		[Conditional("MESSAGE_MGR_LOG")]        
		static void DebugLog( string lLog)
		{
			// Because of the Conditional attribute, calls to these helpers are removed unless
			// MESSAGE_MGR_LOG is defined.
			MoonBug.Log( string.Format( "[MessageManager]{0}", lLog), Application.isEditor);
		}

		/// <summary>
		/// Output information to the desktop log as a warning.
		/// </summary>
		/// <param name="lLog">An informational message.</param>
		[Conditional( "MESSAGE_MGR_LOG")]
		static void DebugLogWarning( string lLog)
		{
			MoonBug.LogWarning( string.Format( "[MessageManager]{0}", lLog), Application.isEditor);
		}

		/// <summary>
		/// Output information to the desktop log as an error.
		/// </summary>
		/// <param name="lLog">An informational message.</param>
		[Conditional( "MESSAGE_MGR_LOG")]
		static void DebugLogError( string lLog)
		{
			MoonBug.LogError( string.Format( "[MessageManager]{0}", lLog), Application.isEditor);
		}

		public class MessageData 
		{
			/// <summary> Type name - should match one of out predefined message types</summary>
			public string messageTypeName;
			/// <summary> Assumes to be UIPanel of a screen preparing to show a message </summary>
			public string messagePanelName;
			/// <summary> Optional. Pass a custom data object if needed. This will be passed into OnMessageSetup and can be casted if needed. </summary>
			public object messageData;

			MessageTypeData _messagePriorityRef;
			/// <summary>
			/// Looked up lazily by type name on the first read, unless TryPrepareNextMessage has
			/// already set it.
			/// </summary>
			public MessageTypeData messagePriorityRef
			{
				get{
					if( _messagePriorityRef == null)
					{
						_messagePriorityRef = SingletonMonoBehaviour<MessageManager>.Instance.LookupMessagePriority(messageTypeName);
					}
					return _messagePriorityRef;
				}
				set {
					_messagePriorityRef = value;
				}
			}

			/// <summary>
			/// Finds the panel by messagePanelName and searches it and its parents for a UIScreen.
			/// Returns null when the panel is not found.
			/// </summary>
			public UIScreen GetUIScreen()
			{
				UIScreen uiScreen = null;

                UIPanel panel = UI.Instance.GetPanel(messagePanelName);
                if ( panel )
				{
					uiScreen = panel.GetComponentInParent<UIScreen>();
					if( uiScreen == null)
					{
						Debug.LogError( "[MessageMgr] Expected to find UIScreen for message:" + messagePanelName);
					}
				}

				return uiScreen;
			}

			public override string ToString()
			{
				return "{MessageData:" + messageTypeName + "}";
			}
		}

		[Serializable]
		public class MessageSpaceData
		{
			[Tooltip("This can be a UI Panel name which would be triggered automatically when that panel shows, or a space name that is manually requested by code")]
			public string m_SpaceName;
			[Tooltip( "How many times this can appear in the space before the space's max message counters are reset.")]
			public int m_MaxMessagesPerSpace;
		}

		// Runtime version of the messagespacedata is used to track state live at runtime
		public class MessageSpaceModel
		{			
			/// <summary>
			/// Holds the same object as the matching m_MsgSpaceData entry, not a copy.
			/// </summary>
			MessageManager.MessageSpaceData m_Data;
			int m_MessageCount;
			int m_VisitCount;

			public MessageSpaceModel( MessageManager.MessageSpaceData lData)
			{
				m_Data = lData;
			}

			public string SpaceName
			{
				get{ return m_Data.m_SpaceName;}
			}

            public int VisitCount { get { return m_VisitCount; } }

			/// <summary>
			/// With a maximum of 2, the third candidate is refused until OnSpaceVisited resets the
			/// count. A maximum of 0 lets only ignoreMessageLimit types through.
			/// </summary>
			public bool MaxMessageCountReached()
			{
				return m_MessageCount >= m_Data.m_MaxMessagesPerSpace;
			}

			public void OnMessageShown()
			{
				m_MessageCount = m_MessageCount + 1;				
			}

			public void OnSpaceVisited()
			{
				m_VisitCount = m_VisitCount +1;
				ResetMessageCount();
			}

			public void ResetMessageCount()
			{
				m_MessageCount =0;
			}
		}

		[Serializable]
		public class MessageTypeData
		{
			public string typeName;
			public float displayBlackout;			
			/// <summary> if the panel wasnt ready, this message removed from the queue completely. </summary>
			public bool removeIfNotReady;	
			public bool allowBeforeTutorial;
			/// <summary> Minimum hours before message shown to a new player. </summary>
			public float firstShownHours;
			/// <summary> Minimum user runs before message shown to a new player. </summary>
			public float firstShownRuns;
            public bool disabled;
			public bool ignoreMessageLimit;
			public List<ScreenData> screenData = new List<ScreenData>();

            public override string ToString()
			{
				return "{MessageTypeData:" + typeName + "}";
			}

			/// <summary>
			/// Returns the first entry matching the space name. Disabled entries are skipped unless
			/// includeDisabled is true.
			/// </summary>
			public MessageManager.ScreenData FindScreenData(string spaceName, bool includeDisabled = false)
			{
				for( int i=0;i < screenData.Count; i++)
				{
					if( screenData[i].enabled || includeDisabled)
					{
						if( screenData[i].presentationSpaceName == spaceName)
						{
							return screenData[i];
						}
					}
				}
				return null;
			}
		}

		[Serializable]
		public class ScreenData
		{
			public bool enabled;
			public string presentationSpaceName; // These can be Panel names (for native cases when it matches a UI)
			public string messagePanelName;      // Message panel implements IMessage interface
            public float showDelay;
			public bool showOnFirstVisit = true;
		}

        class DebugWindow
        {
            public int id;
            public Rect window;
            public bool show;
            public string selectedType;
        }
	}
}
