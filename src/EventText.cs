/*
 * Shows dialogue one character at a time. Message splits each "speaker,feeling,key" record and
 * fills three matching queues: the pages from MessageUtil.GetScenario, the shown name, and the
 * sprite index. SetTextStart instead takes plain pages split by backslashes. TextStart and
 * SetNextLine reset the timing for the current page, and Update reveals text in step with elapsed
 * time. A mouse release advances the text unless isAutoNextLine is set; in that mode the caller
 * advances with NextLine. When isChoose is set and the last page of the last queued record is
 * fully shown, Update opens the chooseCanvas of the CutScene found in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EventText : MonoBehaviour
{
    public SaveManager saveManager;
    [SerializeField] private Text uiText;
    [SerializeField] private Text nameText;
    public string[] scenarios;
    [SerializeField, Range(0.001f, 0.1f)]
    public float intervalForCharacterDisplay = 0.05f;
    private string currentText = string.Empty;
    /// <summary>
    /// SetNextLine sets this pair and IsCompleteDisplayText compares Time.time against them. A
    /// click during the reveal sets timeUntilDisplay to zero, which makes the page count as
    /// complete.
    /// </summary>
    private float lineStartTime = 1f;
    private float timeUntilDisplay = 0;
    private int currentLine = 0;
    /// <summary>
    /// Starts at -1 so that the next Update writes the text even when zero characters are due.
    /// </summary>
    private int lastUpdateCharacter = -1;
    public bool isAutoNextLine;
    public bool isChoose;
    private bool isTouch;
    /// <summary>
    /// Latch that lets the choice canvas be shown only once per TextStart.
    /// </summary>
    private bool isLastCharacterEnabled;
    private List<int> graphicList = new List<int>();
    private List<string> nameList = new List<string>();
    /// <summary>
    /// Parallel queues whose index 0 is the record on screen. Update removes index 0 from all three
    /// together, so they must stay the same length.
    /// </summary>
    private List<string[]> scenariosList = new List<string[]>();
    public Sprite[] graphics;
    public Image graphic;
    public GameObject nameArea;
    private CutScene cutScene;

    // Use this for initialization
    void Awake()
    {
    }

    public bool IsNullOrInactive(GameObject self)
    {
        // True when the object is missing or is not active in the scene.
        return (self == null) || !self.activeInHierarchy || !self.activeSelf;
    }

    public bool IsCompleteDisplayText
    {
        // True once the reveal time has passed since the page started. When timeUntilDisplay is
        // zero, this holds as soon as Time.time moves past lineStartTime.
        get { return Time.time > lineStartTime + timeUntilDisplay; }
    }

    // Use this for initialization
    void Start()
    {
        // Needs a scene object named "CutScene" that carries a CutScene component. If none exists,
        // Find returns null and the GetComponent call throws.
        cutScene = GameObject.Find("CutScene").GetComponent<CutScene>();
    }

    /// <summary>
    /// The sprite index is speaker times five plus feeling, so "ケンジ,哀,key" gives 1*5+2 = 7. A
    /// speaker or feeling not matched here keeps index 0. The list must hold at least one entry,
    /// because scenariosList[0] is read afterwards.
    /// </summary>
    public void Message(List<string> value, bool isAutoNextLine)
    {
        this.isAutoNextLine = isAutoNextLine;
        currentLine = 0;
        scenariosList.Clear();
        graphicList.Clear();
        nameList.Clear();
        for (int i = 0; i < value.Count; i++)
        {
            var split = value[i].Split(',');
            int index = 0;
            int feelingIndex = 0;
            switch (split[0])
            {
                case "タカシ":
                    index = 0;
                    break;
                case "ケンジ":
                    index = 1;
                    break;
                case "ハジメ":
                    index = 2;
                    break;
                case "リサ":
                    index = 3;
                    break;
                case "アオイ":
                    index = 4;
                    break;
                case "ナレ":
                    // -1 marks an entry with no sprite. SetNameGraphic hides both the portrait and
                    // the name area for "ナレ".
                    index = -1;
                    break;
            }
            if (index != -1)
            {
                switch (split[1])
                {
                    case "怒":
                        feelingIndex = 0;
                        break;
                    case "素":
                        feelingIndex = 1;
                        break;
                    case "哀":
                        feelingIndex = 2;
                        break;
                    case "恐":
                        feelingIndex = 3;
                        break;
                    case "喜":
                        feelingIndex = 4;
                        break;
                }
                graphicList.Add(index * 5 + feelingIndex);
            }
            else
            {
                graphicList.Add(-1);
            }
            // For タカシ the box shows the saved playerName instead of the tag.
            if (split[0] == "タカシ")
            {
                nameList.Add(FlagManager.Instance.saveData.playerName);
            }
            else
            {
                nameList.Add(split[0]);
            }
            scenariosList.Add(MessageUtil.GetScenario(split[2]).ToArray());
        }
        // Only the first record's pages become active. The other records wait in the queues until
        // Update reaches them.
        scenarios = scenariosList[0];
        SetNameGraphic();

        TextStart();
    }

    /// <summary>
    /// Each value becomes one page, with a newline after every backslash-separated segment; "a\b"
    /// becomes "a\nb\n". The three queues are not touched.
    /// </summary>
    public void SetTextStart(List<string> values, bool isAutoNextLine)
    {
        currentLine = 0;
        this.isAutoNextLine = isAutoNextLine;
        List<string> pages = new List<string>();
        for (int i = 0; i < values.Count; i++)
        {
            string[] lines = values[i].Split('\\');
            string s = string.Empty;
            for (int j = 0; j < lines.Length; j++)
            {
                s += lines[j] + "\n";
            }
            pages.Add(s);
        }
        scenarios = pages.ToArray();
        TextStart();
    }

    /// <summary>
    /// Callers set scenarios and currentLine first. This activates the box and starts the current
    /// page from empty text.
    /// </summary>
    public void TextStart()
    {
        isLastCharacterEnabled = false;
        uiText.text = string.Empty;
        gameObject.SetActive(true);

        SetNextLine();
    }

    public void OnTouch()
    {
        isTouch = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Event情報から文章を表示

        //コメント送り
        if (!isAutoNextLine)
        {
            if (IsCompleteDisplayText)
            {
                // Within a record, a release on a fully shown page moves to the next page.
                if (currentLine < scenarios.Length - 1 && Input.GetMouseButtonUp(0))
                {
                    currentLine++;
                    SetNextLine();
                }
                else if ((currentLine >= scenarios.Length - 1 && Input.GetMouseButtonUp(0)) && scenariosList.Count >= 1)
                {
                    // On the last page, the record is dropped from all three queues. If none
                    // remain, the box closes unless isChoose is set, in which case it stays up for
                    // the choices. Otherwise the next record's pages, name and sprite are loaded.
                    scenariosList.RemoveAt(0);
                    graphicList.RemoveAt(0);
                    nameList.RemoveAt(0);
                    if (scenariosList.Count <= 0)
                    {
                        if (!isChoose)
                        {
                            isAutoNextLine = false;
                            currentLine = 0;
                            gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        currentLine = 0;
                        scenarios = scenariosList[0];
                        SetNameGraphic();
                        SetNextLine();
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // Zeroing the duration makes the next frame's count reach the full page length.
                timeUntilDisplay = 0;
            }
        }
        // The elapsed fraction of the duration, clamped to 0..1, times the page length. At 0.6 s
        // into a 20-character page lasting 1 s, this gives 0.6 × 20 = 12 characters.
        int displayCharacterCount = (int)(Mathf.Clamp01((Time.time - lineStartTime) / timeUntilDisplay) * currentText.Length);
        // The text is only reassigned when the visible count changes.
        if (displayCharacterCount != lastUpdateCharacter)
        {
            uiText.text = currentText.Substring(0, displayCharacterCount);
            lastUpdateCharacter = displayCharacterCount;
        }
        // The choice canvas opens when the whole last page of the only remaining record is
        // visible.
        if (lastUpdateCharacter == currentText.Length && isChoose && !isLastCharacterEnabled && currentLine == scenarios.Length - 1 && scenariosList.Count == 1)
        {
            isLastCharacterEnabled = true;
            cutScene.chooseCanvas.SetActive(true);
        }
    }

    /// <summary>
    /// currentLine must be a valid index into scenarios. Timing restarts from the current
    /// Time.time.
    /// </summary>
    public void SetNextLine()
    {
        currentText = scenarios[currentLine];
        timeUntilDisplay = currentText.Length * intervalForCharacterDisplay;
        lineStartTime = Time.time;
        lastUpdateCharacter = -1;
    }

    private void SetNameGraphic()
    {
        // Reads index 0 of the queues. The sprite index is used directly, so index 7 needs at
        // least eight entries in graphics.
        if (nameList[0] == "ナレ")
        {
            graphic.gameObject.SetActive(false);
            nameArea.SetActive(false);
        }
        else
        {
            graphic.gameObject.SetActive(true);
            nameArea.SetActive(true);
            nameText.text = nameList[0];
            graphic.sprite = graphics[graphicList[0]];
        }
    }

    /// <summary>
    /// Moves to the next page without touching the queues. Past the last page, it hides the box,
    /// turns auto mode off and rewinds to page 0.
    /// </summary>
    public void NextLine()
    {
        currentLine++;
        if (currentLine < scenarios.Length)
        {
            SetNextLine();
        }
        else if (currentLine >= scenarios.Length)
        {
            gameObject.SetActive(false);
            isAutoNextLine = false;
            currentLine = 0;
            gameObject.SetActive(false);
            return;
        }
    }
}
