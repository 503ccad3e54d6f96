/*
 * Drives a leaderboard panel made of row fields, page tabs, and panels for content, reconnect,
 * timeout, loading and blocking. Field changes are queued through AddFieldToUpdate and applied in
 * LateUpdate, and the static instance lets static callbacks reach the panel. ShowContainer,
 * ShowReconnect and ShowTimeout keep the content, reconnect and timeout panels from showing
 * together. Retry and ReconnectToGPS request data again through GPSManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class LeaderboardUI : MonoBehaviour {
    private class Avatar {
        public int Index;
        public string ID;
        public Texture2D Texture;

        public Avatar( int index, string id, Texture2D tex ) {
            Index = index;
            ID = id;
            Texture = tex;
        }
    }

    /// <summary>
    /// One pending row update: the field index, plus the name, score, rank and selection state to
    /// show.
    /// </summary>
    private class FieldToUpdate {
        public int    Index;
        public string Name;
        public int    Score;
        public int    Rank;
        public bool   Selected;

        public FieldToUpdate( int index, string name, int score, int rank, bool selected ) {
            Index    = index;
            Name     = name;
            Score    = score;
            Rank     = rank;
            Selected = selected;
        }
    }

    [SerializeField]
    private FieldUI[] _Fields;

    [SerializeField]
    private Sprite _ActivePage;
    [SerializeField]
    private Sprite _InactivePage;
    [SerializeField]
    private SpriteRenderer[] _Pages;
    [SerializeField]
    private GameObject[] _Tabs;
    [SerializeField]
    private TextMesh[] _TabsNames;

    [SerializeField]
    private GameObject _Container;
    [SerializeField]
    private GameObject _Reconnect;
    [SerializeField]
    private GameObject _Timeout;
    [SerializeField]
    private GameObject _Loader;
    [SerializeField]
    private GameObject _Blocker;

    [SerializeField]
    private PlayerProfile _PlayerProfile;

    [SerializeField]
    private TextMesh[] _WeekTabs;
    [SerializeField]
    private GameObject _WeekSelector;
    [SerializeField]
    private Color _ActiveWeekColor;
    [SerializeField]
    private Color _InactiveWeekColor;
    [SerializeField]
    private SpriteRenderer _ShowHideArrow;

    public static LeaderboardUI instance;
    private List<Avatar> _Avatars = new List<Avatar>();
    private List<FieldToUpdate> _FieldsToUpdate = new List<FieldToUpdate>();
    private bool _Visible;

    void Awake() {
        // Only the first LeaderboardUI to wake becomes instance; later ones leave it unchanged.
        if( instance == null ) {
            instance = this;
        }
    }

    void Start() {
        ShowContainer( false );
        // Starts with the content hidden and shows the reconnect panel when GPSManager reports no
        // login.
        if( !GPSManager.instance.IsLoggedIn() ) {
            ShowReconnect();
        }
    }

    void LateUpdate() {
        // Queued updates apply in order, so if one index is queued twice in a frame the later
        // values win; the queue is then emptied.
        foreach( FieldToUpdate field in _FieldsToUpdate ) {
            _Fields[field.Index].UpdateField( field.Name, field.Score, field.Rank );
            _Fields[field.Index].Select( field.Selected );
        }
        _FieldsToUpdate.Clear();
    }

    public void AddAvatarToUpdate( int index, string userId, Texture2D tex ) {
 
    }

    public void AddFieldToUpdate( int index, string name, int score, int rank, bool select ) {
        _FieldsToUpdate.Add( new FieldToUpdate( index, name, score, rank, select ) );
    }

    public FieldUI Field( int index ) {
        return _Fields[index];
    }

    public void SelectPage( int index ) {
        StartCoroutine( SelectingPage( index ) );
    }

    IEnumerator SelectingPage( int index ) {
        // Tabs change only at the end of the frame; _Tabs and _TabsNames are indexed like _Pages,
        // so they need at least as many entries.
        yield return new WaitForEndOfFrame();
        for( int i = 0; i < _Pages.Length; i++ ) {
            _Tabs[i].SetActive( i == index );
            _TabsNames[i].color = ( i != index ) ? _InactiveWeekColor : _ActiveWeekColor;
            if( i == index ) {
                _Pages[i].sprite = _ActivePage;
            } else {
                _Pages[i].sprite = _InactivePage;
            }
        }
    }

    public void ShowContainer( bool enabled = true ) {
        _Container.SetActive( enabled );
        // Reconnect and timeout are always hidden here, so ShowReconnect and ShowTimeout call this
        // first and then enable only their own panel.
        _Reconnect.SetActive( false );
        _Timeout.SetActive( false );
    }

    public void ShowReconnect() {
        ShowContainer( false );
        _Reconnect.SetActive( true );
    }

    public void ShowTimeout() {
        ShowContainer( false );
        _Timeout.SetActive( true );
    }

    public void ShowPlayerProfile() {
        _PlayerProfile.gameObject.SetActive( true );
        _PlayerProfile.ShowProfile();
    }

    public void Show() {
        
    }

    public void ShowAchievements() {
        
    }

    public void ShowOnly() {
        
    }

    public void SlideIn( float time = 1.0f ) {
        // The time argument is not used: the panel switches on at once and _Visible records the
        // state.
        gameObject.SetActive( _Visible = true );
    }

    public void SlideOut( float time = 1.0f ) {
        gameObject.SetActive( _Visible = false );
    }

    public void Block( bool active ) {
        _Blocker.SetActive( active );
    }

    static void ShowReconnectContextClick() {
        // Closes the one-button popup before switching the static instance to the reconnect panel.
        MenuController.instance.CloseOneButtonPopup();
        instance.ShowReconnect();
    }

    /// <summary>
    /// Callback form: the achievements UI opens only when success is true.
    /// </summary>
    static void ShowAchievementsInternal( bool success ) {
        if( success ) {
            Social.ShowAchievementsUI();
        }
    }

    private void ShowCurrentWeek() {

    }

    private void ShowLastWeek() {
        
    }

    private void UpdateBestOfWeek() {

    }

    void Retry() {
        GPSManager.instance.RetrieveLeaderboards( GPSManager.instance.currentLeaderboard );
    }

    void ReconnectToGPS() {
        // Retry runs as soon as LogIn returns; this method does not wait for any login result.
        GPSManager.instance.LogIn( false );
        Retry();
    }
}
