/*
 * Test harness for TitleManager in which two OnGUI buttons rebuild either the main title bar or
 * the second title bar. The main bar gets a search tab and three text tabs, and the second bar
 * gets the same three text tabs. Every tab shares one click callback that only logs the sender.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestTitle : MonoBehaviour {

    public TitleManager tm;
	// Use this for initialization
	void Start () {
	}
	
    void initMainTab() {
        var tabList = new List<TitleTabItem>();
        TitleTabItem search = new TitleTabItem();
        search.tabType = TitleTabType.Search;
        search.tabClickCallback = onTabClickCallback;
        TitleTabItem recommend = new TitleTabItem();
        recommend.tabType = TitleTabType.Text;
        recommend.titleText = "推荐";
        recommend.tabClickCallback = onTabClickCallback;
        TitleTabItem movie = new TitleTabItem();
        movie.tabType = TitleTabType.Text;
        movie.titleText = "电影";
        movie.tabClickCallback = onTabClickCallback;
        TitleTabItem pano = new TitleTabItem();
        pano.tabType = TitleTabType.Text;
        pano.titleText = "全景视频";
        pano.tabClickCallback = onTabClickCallback;

        tabList.Add(search);
        tabList.Add(recommend);
        tabList.Add(movie);
        tabList.Add(pano);
        // setMainTitle replaces any tabs built earlier, so pressing the button again rebuilds the
        // bar rather than adding to it.
        tm.setMainTitle(tabList);
    }

    void onTabClickCallback(GameObject sender) {
        BoxLog.debug("onTabClickCallback  " + sender);
    }

    void initSecondTab() {
        var tabList = new List<TitleTabItem>();
        TitleTabItem recommend = new TitleTabItem();
        recommend.tabType = TitleTabType.Text;
        recommend.titleText = "推荐";
        recommend.tabClickCallback = onTabClickCallback;
        TitleTabItem movie = new TitleTabItem();
        movie.tabType = TitleTabType.Text;
        movie.titleText = "电影";
        movie.tabClickCallback = onTabClickCallback;
        TitleTabItem pano = new TitleTabItem();
        pano.tabType = TitleTabType.Text;
        pano.titleText = "全景视频";
        pano.tabClickCallback = onTabClickCallback;

        tabList.Add(recommend);
        tabList.Add(movie);
        tabList.Add(pano);
        // Three text tabs give five objects under the second title, since a Splash object is
        // placed between neighbours.
        tm.setSecondTitle(tabList);
    }

    void OnGUI() {
        // Pushes the buttons down 120 pixels in the immediate-mode layout.
        GUILayout.Space(120);
        if(GUILayout.Button("Main")) {
            initMainTab();
        }
        if(GUILayout.Button("Second")) {
            initSecondTab();
        }

    }
}
