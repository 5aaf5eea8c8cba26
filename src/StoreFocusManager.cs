/*
 * Sets up the store page: it names the page, points at its title tab object, enables search, adds
 * five tabs in order and fills four tab labels with localized text before the base setup runs.
 * Searching opens the app search view.
 */
using UnityEngine.UI;

public class StoreFocusManager : BasePageController<StoreContentManager> {

    public Text Recommend;
    public Text Game;
    public Text App;
    public Text UpdateText;

    protected override void pageParameterInit() {
        mName = "StoreFocusManager";
        mTitle = "StorePanel/Canvas/TopTitleTab";
        
        configSearch(true);
    }

    protected override void afterStart() {
        addTab("Search");
        addTab("Recommend");
        addTab("Catlog");
        addTab("App");
        addTab("Installed");

        Recommend.text = LanguageTool.Instance.GetValue("Store_Recommend");
        Game.text = LanguageTool.Instance.GetValue("Store_Sort");
        App.text = LanguageTool.Instance.GetValue("Store_App");
        UpdateText.text = LanguageTool.Instance.GetValue("Store_Install");
        base.afterStart();
    }

    protected override void searchStart() {
        SceneLoader.Instance.startSearchView(SearchContentManager.SEARCH_TYPE_APP);
    }
}
