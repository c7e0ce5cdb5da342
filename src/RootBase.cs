/*
 * Manages the UI frames under this root object, plus shared screen services. AttachFrame looks a
 * frame up in a cache keyed by FRAME_NAME; otherwise it finds a child named "Frame" plus the name,
 * or instantiates the prefab of that name from Resources, then calls OnInit once and caches it.
 * One Main frame is active at a time. Modal frames are stacked by UIPanel depth and switch the
 * popup sound layer on; DetachFrame switches it off when the last active modal leaves. Alerts, the
 * loading overlay, the background texture, camera fades and asynchronous scene loading also go
 * through here.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class RootBase : MonoBehaviour
{
    #region Protected Property
    // Protected Property
    #endregion

    #region Private Property
    // Private Property
    private Dictionary<FRAME_NAME, FrameBase> m_listFrame = new Dictionary<FRAME_NAME, FrameBase>();
    /// <summary>
    /// The Main frame entered last; AttachFrame calls OnLeave on it when a different Main frame is
    /// attached.
    /// </summary>
    private FrameBase m_ActiveMainFrame = null;

    private UITexture m_BackgroundTexture = null;
    /// <summary>
    /// Name of the texture last loaded into m_BackgroundTexture, so SetBackground reloads only when
    /// the name changes.
    /// </summary>
    private string m_TextureName = string.Empty;

    private GameObject m_Loading = null;
    #endregion

    #region Inherit Property
    // Inherit Property
    public static RootBase GetRoot
    {
        get
        {
            // The scene search runs on every access and returns the first RootBase found, or null
            // after logging an error.
            RootBase root = GameObject.FindObjectOfType( typeof( RootBase ) ) as RootBase;
            if( root == null )
            {
                Debug.LogError( "하나 이상의 RootBase  객체가 있어야 합니다. " );
            }
            return root;
        }
    }
    #endregion

    #region Inherit Function
    // Inherit Function : UnityEngine.MonoBehaviour
    // Inherit Function : RootBase
    public FrameBase AttachFrame( FRAME_NAME frameName )
    {
        // 1. Dictionary 에 등록된 Frame 인지 확인한다.
        FrameBase frame = null;
        m_listFrame.TryGetValue( frameName, out frame );

        // 2. 활성화된 게임오브젝트인지 확인한다.
        if( frame == null )
        {
            GameObject go = null;
            // FindChild looks only at direct children, so an existing frame is reused only if it
            // sits directly under this object.
            Transform t = transform.FindChild( "Frame" + frameName.ToString() );   // 프레임은 항상 Frame 으로 시작한다.

            // 2-1. 하이라키에 없으면 프리팹으로 로드해온다.
            if( t == null )
            {
                go = Instantiate( Resources.Load( "Prefabs/Frame" + frameName.ToString() ) ) as GameObject;
                if( go == null )
                {
                    Debug.LogError( "AttachFrame: No Prefabs !!!!" + frameName.ToString() );
                    return null;
                }

                // The prefab's original world position becomes its local position under this root,
                // and its scale is forced to 1 after reparenting.
                Vector3 pos = go.transform.position;
                go.transform.parent = this.transform;
                go.transform.localScale = new Vector3( 1f, 1f, 1f );
                go.transform.localPosition = pos;


                UIAnchor anchor = go.GetComponent<UIAnchor>();
                if( anchor != null )
                {
                    // Anchored frames are tied to the camera on the object named 2DCamera.
                    anchor.uiCamera = GameObject.Find( "2DCamera" ).GetComponent<Camera>();
                }
            }
            // 2-2. 하이라키에 있으면 
            else
            {
                go = t.gameObject;
            }

            // 2-3. 스크립트 가져온다.
            frame = go.GetComponent<FrameBase>();
            if( frame == null )
            {
                Debug.LogError( "AttachFrame: No Component !!!!" + frameName.ToString() );
                return null;
            }

            // 2-4. 초기화 한다.
            frame.OnInit( this );
            // A frame is cached only after a successful load and OnInit. A failed attach leaves no
            // entry, so the next call tries again, and OnInit runs once per cached entry.
            m_listFrame.Add( frameName, frame );
        }

        if( frame.GetType() == FRAME_TYPE.Main )
        {
            // Re-attaching the current Main frame does not leave it; a different Main frame is
            // left before the switch.
            if( m_ActiveMainFrame != null && m_ActiveMainFrame != frame )
            {
                m_ActiveMainFrame.OnLeave();
            }
            m_ActiveMainFrame = frame;
        }

        else if( frame.GetType() == FRAME_TYPE.Sub )
        {
        }

        else if( frame.GetType() == FRAME_TYPE.Modal )
        {
            // GetMostTopModal considers only active modals. A modal being reopened therefore gets
            // a fresh depth from GetMostTopDepth, while one already on top keeps its depth.
            UIPanel panel = frame.transform.GetComponent<UIPanel>();
            FrameBase topModal = GetMostTopModal();
            // A modal opened over another goes above it, so it also takes the back key first.
            if( topModal != frame )
            {
                panel.depth = GetMostTopDepth();
            }

            // Each time a modal is attached, it is moved to z -800 and the popup sound layer is
            // switched on.
            frame.transform.localPosition = new Vector3( frame.transform.localPosition.x, frame.transform.localPosition.y, -800f );
            BaseSingleton<MgrSound>.Instance.SetLayerState( SoundLayer.Popup, true );
        }

        else
        {
            Debug.LogError( "AttachFrame: InvaildType !!!!" + frameName.ToString() );
            return null;
        }

        // OnEnter runs only for inactive frames, so attaching a frame that is already visible only
        // reapplies the Main and Modal handling above.
        if( !frame.IsActive() )
        {
            frame.OnEnter();
        }

        return frame;
    }

    /// <summary>
    /// Leaves an active, registered non-Main frame and returns it. Returns null for unknown or
    /// inactive frames, and null with an error for Main frames. The sound check runs first and
    /// counts the modal itself, so the popup layer turns off only when this is the last active
    /// modal.
    /// </summary>
    public FrameBase DetachFrame( FRAME_NAME frameName )
    {
        FrameBase frame = null;
        m_listFrame.TryGetValue( frameName, out frame );
        if( frame != null && frame.GetType() == FRAME_TYPE.Modal && frame.IsActive() )
        {
            int activeCount = GetModalActiveCount();
            if( activeCount <= 1 )
            {
                BaseSingleton<MgrSound>.Instance.SetLayerState( SoundLayer.Popup, false );
            }
        }

        if( frame != null && frame.IsActive() )
        {
            if( frame.GetType() == FRAME_TYPE.Main )
            {
                Debug.LogError( "DetachFrame: MainType Frame Cannot Detach, Must Use AttachFrame !!!!" + frameName.ToString() );
                return null;
            }

            frame.OnLeave();
            return frame;
        }

        return null;
    }

    /// <summary>
    /// Leaves every active non-Main frame, then empties the whole cache, Main entries included. The
    /// next AttachFrame for any name therefore finds or instantiates that frame again and calls
    /// OnInit again.
    /// </summary>
    public void DetachAllFrame()
    {
        foreach( KeyValuePair<FRAME_NAME, FrameBase> pair in m_listFrame )
        {
            if( pair.Value.IsActive() && pair.Value.GetType() != FRAME_TYPE.Main )
            {
                Debug.Log( "DetachAllFrame: " + pair.Value.GetName() );
                pair.Value.OnLeave();
            }
        }
        m_listFrame.Clear();
    }

    /// <summary>
    /// DetachFrame itself neither adds to nor removes from m_listFrame, so it is called while the
    /// dictionary is being enumerated. The last active modal to leave turns the popup sound layer
    /// off.
    /// </summary>
    public void DetachAllModalFrame()
    {
        foreach( KeyValuePair<FRAME_NAME, FrameBase> pair in m_listFrame )
        {
            if( pair.Value.IsActive() && pair.Value.GetType() == FRAME_TYPE.Modal )
            {
                DetachFrame( pair.Value.GetName() );
                Debug.Log( "DetachAllModalFrame: " + pair.Value.GetName() );
            }
        }
    }

    public FrameBase GetActiveMainFrame()
    {
        return m_ActiveMainFrame;
    }

    public FrameBase GetFrame( FRAME_NAME frameName )
    {
        FrameBase frame = null;
        m_listFrame.TryGetValue( frameName, out frame );

        return frame;
    }

    /// <summary>
    /// Returns one above the highest depth of any registered modal, active or not, with 2 as the
    /// minimum. Example: modal depths 2 and 5 give 6; no modals give 2.
    /// </summary>
    private int GetMostTopDepth()
    {
        int depth = 2;
        foreach( KeyValuePair<FRAME_NAME, FrameBase> pair in m_listFrame )
        {
            if( pair.Value.GetType() == FRAME_TYPE.Modal )
            {
                UIPanel panel = pair.Value.transform.GetComponent<UIPanel>();

                if( panel.depth >= depth )
                {
                    depth = panel.depth + 1;
                }
            }
        }
        return depth;
    }

    /// <summary>
    /// DetachFrame reads this count before calling OnLeave, so the count includes the frame being
    /// detached.
    /// </summary>
    private int GetModalActiveCount()
    {
        int count = 0;
        foreach( KeyValuePair<FRAME_NAME, FrameBase> pair in m_listFrame )
        {
            if( pair.Value.GetType() == FRAME_TYPE.Modal && pair.Value.IsActive() )
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns the active modal with the highest UIPanel depth, or null when no modal is active. On
    /// equal depths, the one met first in dictionary order is kept.
    /// </summary>
    public FrameBase GetMostTopModal()
    {
        FrameBase top = null;
        foreach( KeyValuePair<FRAME_NAME, FrameBase> pair in m_listFrame )
        {
            if( pair.Value.GetType() == FRAME_TYPE.Modal && pair.Value.IsActive() )
            {
                if( top == null )
                {
                    top = pair.Value;
                }
                else
                {
                    UIPanel panel = pair.Value.transform.GetComponent<UIPanel>();
                    UIPanel topPanel = top.transform.GetComponent<UIPanel>();

                    if( panel.depth > topPanel.depth )
                    {
                        top = pair.Value;
                    }
                }
            }
        }

        return top;
    }

    /// <summary>
    /// An empty name hides the background. Otherwise the background is shown, and the texture is
    /// loaded from Resources only when the name differs from the last one; hiding and then
    /// reshowing the same name reuses the loaded texture.
    /// </summary>
    public void SetBackground( string textureName )
    {
        if( m_BackgroundTexture == null )
        {
            return;
        }

        if( textureName.Length == 0 )
        {
            m_BackgroundTexture.gameObject.SetActive( false );
            return;
        }

        m_BackgroundTexture.gameObject.SetActive( true );
        if( m_TextureName != textureName )
        {
            m_TextureName = textureName;
            m_BackgroundTexture.mainTexture = Resources.Load( textureName ) as Texture;
        }
    }

    /// <summary>
    /// Hook for derived roots; the base class ignores every notification.
    /// </summary>
    public virtual void Notify( NOTIFICATION_TYPE type, object value1 = null, object value2 = null )
    {
        // nothing....
    }

    /// <summary>
    /// A coroutine attaches the alert frame 0.1 s later, so the frame and its callbacks are not set
    /// up yet when this method returns.
    /// </summary>
    public void ShowAlert( string title, string message, AlertButtonType buttonType, Action confirm = null, Action cancel = null )
    {
        StartCoroutine( delayShowAlert( title, message, buttonType, confirm, cancel ) );
    }

    IEnumerator delayShowAlert( string title, string message, AlertButtonType buttonType, Action confirm, Action cancel )
    {
        yield return new WaitForSeconds( 0.1f );
        FrameModalAlert modalAlert = AttachFrame( FRAME_NAME.ModalAlert ) as FrameModalAlert;
        modalAlert.SetData( title, message, buttonType );
        modalAlert.SetMethod( confirm, cancel );
    }

    public void ShowAlertReward( string title, string message, Dictionary<RewardType, int> reward, Action confirm = null, Action cancel = null )
    {
        StartCoroutine( delayShowAlertReward( title, message, reward, confirm, cancel ) );
    }

    /// <summary>
    /// Uses the same 0.1 s delay as delayShowAlert. It also plays the popup sound at once and the
    /// reward sound 0.1 s later.
    /// </summary>
    IEnumerator delayShowAlertReward( string title, string message, Dictionary<RewardType, int> reward, Action confirm, Action cancel )
    {
        yield return new WaitForSeconds( 0.1f );
        FrameModalAlert modalAlert = AttachFrame( FRAME_NAME.ModalAlert ) as FrameModalAlert;
        modalAlert.SetReward( title, message, reward );
        modalAlert.SetMethod( confirm, cancel );

        BaseSingleton<MgrSound>.Instance.PlaySound( CommonSound.COMMON_POPUP_SHOW, SoundLayer.Popup, SoundTag.None, false, 1f );
        BaseSingleton<MgrSound>.Instance.PlaySoundDelay( CommonSound.COMMON_GET_REWARD, SoundLayer.Popup, SoundTag.None, false, 0.1f );
    }

    /// <summary>
    /// Registers the loading overlay and hides it immediately.
    /// </summary>
    public void SetLoading( GameObject loading )
    {
        m_Loading = loading;
        ShowLoading( false );
    }

    /// <summary>
    /// With transparency, the overlay object is activated but its UIPanel is disabled. Hiding
    /// leaves the panel's enabled state as it was. Does nothing before SetLoading.
    /// </summary>
    public void ShowLoading( bool show, bool transparency = false )
    {
        if( m_Loading != null )
        {
            m_Loading.SetActive( show );
            if( show )
            {
                m_Loading.GetComponent<UIPanel>().enabled = !transparency;
            }
        }
    }

    /// <summary>
    /// Requires SetLoading to have been called first; m_Loading is read without a null check.
    /// </summary>
    public bool IsLoadingActive()
    {
        return m_Loading.activeSelf;
    }

    /// <summary>
    /// Fading in drives the camera fade to amount 0 with easeOutCirc; fading out drives it to 1
    /// with easeInCirc. The callback is a method name sent to target on completion, and it is
    /// attached only when both a target and a non-empty name are given.
    /// </summary>
    public void FadeScreen( bool isFadeIn, float time = 0.5f, GameObject target = null, string callback = "" )
    {
        if( isFadeIn )
        {
            if( target != null && !callback.Equals( string.Empty ) )
            {
                iTween.CameraFadeTo( iTween.Hash( "amount", 0, "time", time, "easeType", iTween.EaseType.easeOutCirc, "onComplete", callback, "onCompleteTarget", target ) );
            }
            else
            {
                iTween.CameraFadeTo( iTween.Hash( "amount", 0, "time", time, "easeType", iTween.EaseType.easeOutCirc ) );
            }
        }
        else
        {
            if( target != null && !callback.Equals( string.Empty ) )
            {
                iTween.CameraFadeTo( iTween.Hash( "amount", 1, "time", time, "easeType", iTween.EaseType.easeInCirc, "onComplete", callback, "onCompleteTarget", target ) );
            }
            else
            {
                iTween.CameraFadeTo( iTween.Hash( "amount", 1, "time", time, "easeType", iTween.EaseType.easeInCirc ) );
            }
        }
    }
    #endregion

    #region UI Event Function
    // UI Event Function : UIEventTrigger Component
    // UI Event Function : UIButton Component
    // UI Event Function : NGUI Event Callback
    // UI Event Function : NGUI SendMessage
    #endregion

    #region Protected Function
    // Protected Function
    #endregion

    #region Private Function
    // Private Function
    #endregion

    #region Public Function
    // Public Function
    public void AsyncLoadScene( string scene )
    {
        // Started by name so that DelayAsyncLoadScene can stop itself with StopCoroutine using the
        // same name.
        StartCoroutine( "DelayAsyncLoadScene", scene );
    }

    /// <summary>
    /// With allowSceneActivation false, Unity holds the load at 0.9 progress and isDone stays
    /// false, so the loop ends only through StopCoroutine. At that point a one-second fade-out
    /// starts, and its completion calls AsyncLoadSceneComplete on this object.
    /// </summary>
    IEnumerator DelayAsyncLoadScene( string scene )
    {
        RootData.instance.m_AsyncOperation = Application.LoadLevelAsync( scene );
        RootData.instance.m_AsyncOperation.allowSceneActivation = false;
        while( !RootData.instance.m_AsyncOperation.isDone )
        {
            if( RootData.instance.m_AsyncOperation.progress >= 0.9f )
            {
                FadeScreen( false, 1f, gameObject, "AsyncLoadSceneComplete" );
                StopCoroutine( "DelayAsyncLoadScene" );
            }
            yield return true;
        }
    }

    /// <summary>
    /// Lets the held scene activate and clears the stored operation; runs as the fade-out callback.
    /// </summary>
    public void AsyncLoadSceneComplete()
    {
        RootData.instance.m_AsyncOperation.allowSceneActivation = true;
        RootData.instance.m_AsyncOperation = null;
    }
    #endregion
}
