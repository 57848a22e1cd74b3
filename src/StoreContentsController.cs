/*
 * Builds one store list screen when the scene starts. The header shows the player's coins, plus a
 * title and description chosen by StoreManager's current event type. The list is then built from
 * university, item or enemy-count entries, each a clone of the Node prefab. Owned entries show a
 * bought state, and the others get a buy handler. Buying requires the entry before it to be owned
 * (the first entry names itself) and the price to fit the player's coins. A purchase marks the tag
 * owned, switches the row to the bought state, deducts the price and refreshes the header. A
 * spacer node closes every list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

namespace Solleren
{
    public class StoreContentsController : MonoBehaviour
    {
        /// <summary>
        /// Row prefab layout: child 0 holds the name and description texts (child 0) and the
        /// thumbnail image with its count text (child 1); child 1 is the buy button with its price
        /// text.
        /// </summary>
        [SerializeField] private GameObject Node;
        [SerializeField] private GameObject SpaceNode;

        [Space]
        [SerializeField] private Sprite BoughtButtonSprite;
        /// <summary>
        /// Thumbnail used for every enemy-count row, set before purchase as well as after.
        /// </summary>
        [SerializeField] private Sprite ItemCountSprite;

        [Space]
        [SerializeField] private Transform HeaderNode;
        [SerializeField] private Transform ParentNode;

        [Space]
        [SerializeField] private Text HeaderTitleText;
        [SerializeField]
        private Text HeaderCoinText;
        [SerializeField]
        private Text HeaderMessageText;

        [Space]
        public string[] TitleTexts;
        public string[] DescriptionTexts;

        //MARK:- Unity Function

        private void Start()
        {
            //--------------------------------------------------
            // InitHeader
            //--------------------------------------------------

            RefreshHeader();
            // The store value is offset by one: value 1 reads TitleTexts[0] and
            // DescriptionTexts[0].
            HeaderTitleText.text = TitleTexts[StoreManager.instance.EventTypeVal - 1];
            HeaderMessageText.text = DescriptionTexts[StoreManager.instance.EventTypeVal - 1];

            //--------------------------------------------------
            // InitNodes
            //--------------------------------------------------

            if (StoreManager.instance.EventTypeVal == (int)StoreManager.EventTypeEnum.UNIVERSITY)
            {
                InitUniversityNodeList();
            }
            else if (StoreManager.instance.EventTypeVal == (int)StoreManager.EventTypeEnum.ITEM)
            {
                InitItemNodeList();
            }
            else if (StoreManager.instance.EventTypeVal == (int)StoreManager.EventTypeEnum.ITEM_COUNT)
            {
                InitItemCountNodeList();
            }
        }

        //MARK:- Custom Function

        private void InitUniversityNodeList()
        {
            //--------------------------------------------------
            // テクスチャ類Load
            //--------------------------------------------------

            Sprite[] sprites = LoadData.LoadMultiple("universities_Dither");

            //--------------------------------------------------
            // Initializeデータ入れ込み
            //--------------------------------------------------
            UniversityClass precedingUniversityClass = null;
            // The sprite index follows dictionary enumeration order, so the sprite order must
            // match the key order.
            int i = 0;
            foreach (string key in StoreManager.instance.UniversityDictionary.Keys)
            {
                // The prerequisite is the entry enumerated just before this one, and the first
                // entry uses itself; with keys A, B, C, A needs A, B needs A and C needs B.
                UniversityClass prevUniversityClass = precedingUniversityClass == null ? StoreManager.instance.UniversityDictionary[key] : precedingUniversityClass;
                precedingUniversityClass = StoreManager.instance.UniversityDictionary[key];
                UniversityClass univerisityClass = precedingUniversityClass;
                // The label shows the deviation gain, e.g. UpDeviation 3 gives "レベル+3up".
                string upDeviation = "レベル+" + univerisityClass.UpDeviation.ToString() + "up";

                GameObject go = InitNode(string.Empty, sprites[i], univerisityClass.Name, upDeviation, univerisityClass.Price, univerisityClass.Tag, prevUniversityClass.Name, prevUniversityClass.Tag);

                //--------------------------------------------------
                // アニメーションClip時の座標対策
                //--------------------------------------------------

                RectTransform gm_rect = go.transform.GetChild(0).GetChild(1).GetComponent<RectTransform>();
                // Zero offsets make the thumbnail rect match its anchors exactly, with the pivot
                // at its center.
                gm_rect.pivot = Vector2.one * 0.5f;
                gm_rect.offsetMin = Vector2.zero;
                gm_rect.offsetMax = Vector2.zero;

                //--------------------------------------------------
                // カウント++
                //--------------------------------------------------

                i += 1;
            }

            //--------------------------------------------------
            // スペースNode追加
            //--------------------------------------------------

            InstantiateSpaceNode();
        }

        private void InitItemNodeList()
        {
            //--------------------------------------------------
            // テクスチャ類Load
            //--------------------------------------------------

            Sprite[] sprites = LoadData.LoadMultiple("items_Dither");
            // Item rows come from the "items" array of the Store JSON; only entries whose tag
            // contains "item" get a row.
            JsonNode json = LoadData.LoadJson("Store");

            //--------------------------------------------------
            // InitializeNode
            //--------------------------------------------------

            for (int i = json["items"].Count, j = 0; j < i; j++)
            {
                JsonNode jn = json["items"][j];
                // The prerequisite is the previous array entry whatever its tag, and j also
                // indexes the sprites, so skipped entries still use up a sprite slot.
                JsonNode jnP = j > 0 ? json["items"][j - 1] : json["items"][j];
                string tag = jn["tag"].Get<string>();
                if (tag.Contains("item"))
                {
                    string name = jn["name"].Get<string>();
                    // The ratio arrives as a string with a "." decimal and is parsed in the invariant
                    // culture, whatever the device locale.
                    double ratio = double.Parse(jn["ratio"].Get<string>(), CultureInfo.InvariantCulture);
                    // The price is read as a long and cast to int.
                    int price = (int)jn["price"].Get<long>();
                    // The ratio is printed with the device culture's ToString, so 1.5 can show as
                    // "1,5" on some locales.
                    string upDeviation = "レベル+" + ratio.ToString() + "up";
                    string preName = jnP["name"].Get<string>();
                    string preTag = jnP["tag"].Get<string>();
                    GameObject go = InitNode(string.Empty, sprites[j], name, upDeviation, price, tag, preName, preTag);

                    //--------------------------------------------------
                    // アニメーションClip時の座標対策
                    //--------------------------------------------------

                    RectTransform gm_rect = go.transform.GetChild(0).GetChild(1).GetComponent<RectTransform>();
                    gm_rect.pivot = Vector2.one * 0.5f;
                    gm_rect.offsetMin = Vector2.zero;
                    gm_rect.offsetMax = Vector2.zero;
                }
            }

            //--------------------------------------------------
            // スペースNode追加
            //--------------------------------------------------

            InstantiateSpaceNode();
        }

        private void InitItemCountNodeList()
        {
            JsonNode json = LoadData.LoadJson("Store");
            // One row per "itemcounts" entry, with no tag filter.
            for (int i = json["itemcounts"].Count, j = 0; j < i; j++)
            {
                JsonNode jn = json["itemcounts"][j];
                JsonNode jnP = j > 0 ? json["itemcounts"][j - 1] : json["itemcounts"][j];
                string tag = jn["tag"].Get<string>();
                int count = (int)jn["count"].Get<long>();
                int price = (int)jn["price"].Get<long>();
                string name = "てきのかずが";
                string description = count.ToString() + "体になる";
                int preCount = (int)jnP["count"].Get<long>();
                // The prerequisite is described by its count, and this text is passed where a name
                // goes, so the unmet-condition notice quotes it.
                string preDescription = "てきのかずが" + preCount.ToString() + "体になる";
                string preTag = jnP["tag"].Get<string>();
                // The count label starts at 8 and rises by one per row: j 0 shows "8", j 1 shows
                // "9".
                GameObject go = InitNode((j + 8).ToString(), ItemCountSprite, name, description, price, tag, preDescription, preTag);

                //--------------------------------------------------
                // エミュ用対応
                //--------------------------------------------------

                go.transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = ItemCountSprite;
                // Enemy-count rows keep this sprite at scale 0.6; ChangeBoughtUI leaves both
                // unchanged after purchase.
                go.transform.GetChild(0).GetChild(1).localScale = Vector3.one * 0.6f;

                //--------------------------------------------------
                // アニメーションClip時の座標対策
                //--------------------------------------------------

                RectTransform gm_rect = go.transform.GetChild(0).GetChild(1).GetComponent<RectTransform>();
                // Pivot 0.3 here, instead of the 0.5 used by the other lists.
                gm_rect.pivot = Vector2.one * 0.3f;
                gm_rect.offsetMin = Vector2.zero;
                gm_rect.offsetMax = Vector2.zero;
            }

            //--------------------------------------------------
            // スペースNode追加
            //--------------------------------------------------

            InstantiateSpaceNode();
        }

        /// <summary>
        /// Builds one row, wires its purchase flow and parents it under ParentNode. The thumbnail
        /// argument is applied only by ChangeBoughtUI, so unowned university and item rows keep the
        /// prefab's image.
        /// </summary>
        private GameObject InitNode(string count, Sprite thumbnail, string name, string description, int price, string tag, string preName, string preTag)
        {
            //--------------------------------------------------
            // ノード追加
            //--------------------------------------------------

            GameObject node = GameObject.Instantiate(Node);

            //--------------------------------------------------
            // 中身設定
            //--------------------------------------------------

            node.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = count;
            node.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = name;
            node.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text = description;
            node.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = price.ToString();

            //--------------------------------------------------
            // 購入済みなら購入ボタン削除
            //--------------------------------------------------

            if (StoreManager.instance.IsHaveTag(tag))
            {
                // Owned rows get no click listener, so their button does nothing.
                ChangeBoughtUI(node, thumbnail, tag);
            }
            else
            {
                //--------------------------------------------------
                // クリックイベント登録
                //--------------------------------------------------

                node.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
                {
                    SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
                    // Ownership of the prerequisite is checked at click time, so buying the
                    // previous row unlocks this one without rebuilding the list.
                    if (StoreManager.instance.IsHaveTag(preTag))
                    {
                        // An exact price passes: 100 coins buys a 100 G entry and leaves 0.
                        if (price <= PlayerManager.instance.PlayerStatus.Coin)
                        {
                            //--------------------------------------------------
                            // DialogManagerに項目名セット
                            //--------------------------------------------------

                            string dialogTargetName = tag.Contains("itemcount") ? name + description : name;

                            DialogManager.Instance.SetLabel("はい", "キャンセル", "とじる");
                            DialogManager.Instance.ShowSelectDialog(dialogTargetName, price.ToString() + "Ｇで解放しますか？", (result) =>
                            {
                                if (result)
                                {
                                    SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.ITEM);

                                    //--------------------------------------------------
                                    // 解放処理
                                    //--------------------------------------------------

                                    StoreManager.instance.SetHaveTag(tag, true);

                                    //--------------------------------------------------
                                    // 購入済みUI変更
                                    //--------------------------------------------------

                                    ChangeBoughtUI(node, thumbnail, tag);

                                    //--------------------------------------------------
                                    // Gold消費
                                    //--------------------------------------------------

                                    PlayerManager.instance.PlayerStatus.Coin -= price;
                                    // Only this screen's header is refreshed here; the floor
                                    // headers refresh when the player closes the notice.
                                    RefreshHeader();

                                    DialogManager.Instance.SetLabel("OK", "Cancel", "OK");

                                    string message = "「" + dialogTargetName + "」が\n開放されました";
                                    DialogManager.Instance.ShowSubmitDialog("開放", message, (response) =>
                                    {
                                        SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
                                        FloorManager.instance.RefreshFloorHeaderAll();
                                    });
                                }
                            });
                        }
                        else
                        {
                            DialogManager.Instance.SetLabel("OK", "Cancel", "OK");
                            DialogManager.Instance.ShowSubmitDialog("Ｇ不足", "Ｇが足らないぞ！\n試合をしてＧをゲットだぜ！", (result) =>
                            {
                                SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
                            });
                        }
                    }
                    else
                    {
                        DialogManager.Instance.SetLabel("Lavel", "Cancel", "OK");
                        DialogManager.Instance.ShowSubmitDialog("条件不足", "条件：「" + preName + "」を\n開放する", (result) =>
                        {
                            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
                        });
                    }
                });
            }

            node.transform.SetParent(ParentNode, false);

            return node;
        }

        private void RefreshHeader()
        {
            HeaderCoinText.text = PlayerManager.instance.PlayerStatus.Coin.ToString();
        }

        /// <summary>
        /// Disables the buy button, clears its price text and swaps in the bought sprite; rows
        /// whose tag lacks "itemcount" also get their thumbnail, shown at scale 1.1.
        /// </summary>
        private void ChangeBoughtUI(GameObject node, Sprite thumbnail, string tag)
        {
            //--------------------------------------------------
            // 購入済み
            //--------------------------------------------------

            node.transform.GetChild(1).GetComponent<Button>().interactable = false;
            if (tag.IndexOf("itemcount") < 0)
            {
                node.transform.GetChild(0).GetChild(1).localScale = Vector3.one * 1.1f;
                node.transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = thumbnail;
            }
            node.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = string.Empty;
            node.transform.GetChild(1).GetComponent<Image>().sprite = BoughtButtonSprite;
        }

        /// <summary>
        /// Returns to the store top instead of leaving the store.
        /// </summary>
        public void ClickEventBack()
        {
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
            StoreManager.instance.EventStart(StoreManager.EventTypeEnum.TOP);
        }

        // 余白用Nodeをインスタンスする
        private void InstantiateSpaceNode()
        {
            // Appended last, so the spacer sits after every row.
            GameObject node = GameObject.Instantiate(SpaceNode);
            node.transform.SetParent(ParentNode, false);
        }
    }
}
