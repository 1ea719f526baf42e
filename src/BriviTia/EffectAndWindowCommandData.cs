/*
 * Turns a list of "key=value" strings into plain data objects, one class per command kind. Each
 * constructor sets the defaults. Each static Create method walks the list, strips every space from
 * an entry, splits it on '=' and overwrites the field whose key matches. Unknown keys, and numbers
 * or booleans that fail to parse, leave the default in place. List fields come from splitting a
 * value a second time: on '&' for names and on '|' for modal window entries. The objects share no
 * state, and each Create call builds a fresh instance, so calls can run in any order.
 */
using System;
using System.Collections.Generic;
namespace BriviTia
{
    /// <summary>
    /// Settings parsed for an SE command; any key the command leaves out keeps the value set in the
    /// constructor.
    /// </summary>
    public class SEData
    {
        public string seName;
        public float delay;
        public int repeat;
        public bool isWait;
        public bool isNext;

        /// <summary>
        /// Defaults are an empty name, no delay, zero repeat and isWait false, while isNext starts
        /// true.
        /// </summary>
        public SEData()
        {
            seName = string.Empty;
            delay = 0;
            repeat = 0;
            isWait = false;
            isNext = true;
        }

        /// <summary>
        /// Entries are handled in list order, so a repeated key keeps its last value: ["delay=1",
        /// "delay=2"] gives delay 2. Keys are compared exactly, so "Delay=1" matches no case and is
        /// ignored.
        /// </summary>
        public static SEData CreateSEData(List<string> data)
        {
            SEData seData = new SEData();
            foreach (string unit in data)
            {
                // Every space is removed, including spaces inside values, so "name = se 01" gives
                // key "name" and value "se01".
                string commandText = unit.Replace(" ", string.Empty);
                // Only the first two pieces are read, so "name=a=b" stores "a". An entry without
                // '=' gives a single piece. That is harmless unless the piece equals a key, in
                // which case reading splitList[1] throws ArgumentOutOfRangeException.
                List<string> splitList = new List<string>(commandText.Split('='));
                switch (splitList[0])
                {
                    case "name":
                        {
                            seData.seName = splitList[1];
                            break;
                        }
                    case "delay":
                        {
                            float value;
                            // float.TryParse reads the number by the current culture's format; if
                            // parsing fails, delay keeps 0.
                            if (float.TryParse(splitList[1], out value))
                            {
                                seData.delay = value;
                            }
                            break;
                        }
                    case "repeat":
                        {
                            int value;
                            if (int.TryParse(splitList[1], out value))
                            {
                                seData.repeat = value;
                            }
                            break;
                        }
                    case "isWait":
                        {
                            bool value;
                            // bool.TryParse accepts "true" or "false" in any letter case; anything
                            // else, such as "1" or "yes", leaves the default.
                            if (bool.TryParse(splitList[1], out value))
                            {
                                seData.isWait = value;
                            }
                            break;
                        }
                    case "isNext":
                        {
                            bool value;
                            if (bool.TryParse(splitList[1], out value))
                            {
                                seData.isNext = value;
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
            return seData;
        }
    }

    /// <summary>
    /// Settings for a jump command. It can target several names at once through nameList.
    /// </summary>
    public class JumpData
    {
        public List<string> nameList;
        public float power;
        public float delay;
        public int count;
        public bool isWait;
        public bool isNext;

        /// <summary>
        /// Defaults are power 20, count 1, no delay and isWait false, with isNext true.
        /// </summary>
        public JumpData()
        {
            nameList = new List<string>();
            power = 20;
            delay = 0;
            count = 1;
            isWait = false;
            isNext = true;
        }

        public static JumpData CreateJumpData(List<string> data)
        {
            JumpData jumpData = new JumpData();
            foreach (string unit in data)
            {
                string commandText = unit.Replace(" ", string.Empty);
                List<string> splitList = new List<string>(commandText.Split('='));
                switch (splitList[0])
                {
                    case "name":
                        {
                            // A later "name" entry replaces the list built by an earlier one
                            // rather than adding to it.
                            jumpData.nameList = jumpData.CreateNameList(splitList[1]);
                            break;
                        }
                    case "power":
                        {
                            float value;
                            if (float.TryParse(splitList[1], out value))
                            {
                                jumpData.power = value;
                            }
                            break;
                        }
                    case "delay":
                        {
                            float value;
                            if (float.TryParse(splitList[1], out value))
                            {
                                jumpData.delay = value;
                            }
                            break;
                        }
                    case "count":
                        {
                            // A non-numeric count such as "count=two" keeps the default of 1.
                            int value;
                            if (int.TryParse(splitList[1], out value))
                            {
                                jumpData.count = value;
                            }
                            break;
                        }
                    case "isWait":
                        {
                            bool value;
                            if (bool.TryParse(splitList[1], out value))
                            {
                                jumpData.isWait = value;
                            }
                            break;
                        }
                    case "isNext":
                        {
                            bool value;
                            if (bool.TryParse(splitList[1], out value))
                            {
                                jumpData.isNext = value;
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
            return jumpData;
        }

        // 配列を名前に転記
        private List<string> CreateNameList(string text)
        {

            // The text first goes through PRIVITRAManager.ReplaceAny with "&＆" and "&", then is
            // split on '&'. Empty pieces are kept, so "a&&b" gives ["a", "", "b"], and text with
            // no '&' gives a one-item list.
            text = PRIVITRAManager.ReplaceAny(text, "&＆", "&");
            List<string> splitList = new List<string>(text.Split('&'));
            return splitList;
        }
    }

    /// <summary>
    /// Settings for an emotion command: target names, a type string, a delay and the two flow
    /// flags.
    /// </summary>
    public class EmotionData
    {
        public List<string> nameList;
        public string type;
        public float delay;
        public bool isWait;
        public bool isNext;

        public EmotionData()
        {
            nameList = new List<string>();
            type = string.Empty;
            delay = 0;
            isWait = false;
            isNext = true;
        }

        public static EmotionData CreateEmotionData(List<string> data)
        {
            EmotionData emotionData = new EmotionData();
            foreach (string unit in data)
            {
                string commandText = unit.Replace(" ", string.Empty);
                List<string> splitList = new List<string>(commandText.Split('='));
                switch (splitList[0])
                {
                    case "name":
                        {
                            // The same '&' splitting as in JumpData is used, and a later "name"
                            // entry replaces the earlier list.
                            emotionData.nameList = emotionData.CreateNameList(splitList[1]);
                            break;
                        }
                    case "type":
                        {
                            // type is stored exactly as given, after spaces are stripped, with no
                            // check against known values.
                            emotionData.type = splitList[1];
                            break;
                        }
                    case "delay":
                        {
                            float value;
                            if (float.TryParse(splitList[1], out value))
                            {
                                emotionData.delay = value;
                            }
                            break;
                        }
                    case "isWait":
                        {
                            bool value;
                            if (bool.TryParse(splitList[1], out value))
                            {
                                emotionData.isWait = value;
                            }
                            break;
                        }
                    case "isNext":
                        {
                            bool value;
                            if (bool.TryParse(splitList[1], out value))
                            {
                                emotionData.isNext = value;
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
            return emotionData;
        }

        // 配列を名前に転記
        private List<string> CreateNameList(string text)
        {
            // This is the same normalise-then-split step as JumpData.CreateNameList. For example,
            // "a&b" gives ["a", "b"].
            text = PRIVITRAManager.ReplaceAny(text, "&＆", "&");
            List<string> splitList = new List<string>(text.Split('&'));
            return splitList;
        }
    }

    /// <summary>
    /// Two string lists parsed from the "select" and "root" keys of a modal window command.
    /// </summary>
    public class ModalWindowData
    {
        public List<string> selectList;
        public List<string> rootList;

        public ModalWindowData()
        {
            selectList = new List<string>();
            rootList = new List<string>();
        }

        // 配列を名前に転記
        public static List<string> UniqueCharAnalysis(string target)
        {
            // Empty pieces are kept, so "A|B|" gives ["A", "B", ""]. A value with no '|' gives a
            // one-item list.
            List<string> splitList = new List<string>(target.Split('|'));
            return splitList;
        }

        // ModalWindow作成
        public static ModalWindowData CreateModalWindowData(List<string> data)
        {
            ModalWindowData modalWindowData = new ModalWindowData();
            foreach (string unit in data)
            {
                // Spaces inside entries are lost too: "select=Go left|Stay" gives ["Goleft",
                // "Stay"].
                string commandText = unit.Replace(" ", string.Empty);
                List<string> splitList = new List<string>(commandText.Split('='));
                switch (splitList[0])
                {
                    // selectList and rootList are each filled from their own key; nothing here
                    // compares their lengths.
                    case "select":
                        {
                            modalWindowData.selectList = UniqueCharAnalysis(splitList[1]);
                            break;
                        }
                    case "root":
                        {
                            modalWindowData.rootList = UniqueCharAnalysis(splitList[1]);
                            break;
                        }
                    default:
                        break;
                }
            }
            return modalWindowData;
        }
    }

    /// <summary>
    /// Settings for a production command: a title, a text, a type restricted to four names, and a
    /// time.
    /// </summary>
    public class ProductionData
    {
        public string title;
        public string text;
        public string type;
        public float time;

        /// <summary>
        /// Defaults are an empty title and text, type "fade" and time 1.0.
        /// </summary>
        public ProductionData()
        {
            title = string.Empty;
            text = string.Empty;
            type = "fade";
            time = 1.0f;
        }

        public static ProductionData CreateProductionData(List<string> data)
        {
            ProductionData productionData = new ProductionData();
            foreach (string unit in data)
            {
                string commandText = unit.Replace(" ", string.Empty);
                List<string> splitList = new List<string>(commandText.Split('='));
                switch (splitList[0])
                {
                    case "title":
                        {
                            productionData.title = splitList[1];
                            break;
                        }
                    case "text":
                        {
                            productionData.text = splitList[1];
                            break;
                        }
                    case "type":
                        {
                            // The value goes through GetProductionType, so type only ever holds
                            // one of the four accepted names.
                            productionData.type = GetProductionType(splitList[1]);
                            break;
                        }
                    case "time":
                        {
                            float value;
                            // A value that fails to parse, such as "time=abc", keeps the default
                            // of 1.0.
                            if (float.TryParse(splitList[1], out value))
                            {
                                productionData.time = value;
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
            return productionData;
        }

        private static string GetProductionType(string type)
        {
            // The comparison is case-sensitive. "allFade" is returned as given, while "AllFade",
            // "slide" or an empty value falls through to "fade".
            switch (type)
            {
                case "fade":
                    return "fade";
                case "allFade":
                    return "allFade";
                case "lineFade":
                    return "lineFade";
                case "allLineFade":
                    return "allLineFade";
                default:
                    break;
            }
            return "fade";
        }
    }

    /// <summary>
    /// Settings for a balloon command: a position, size, time, an up value, text and flow flags.
    /// </summary>
    public class BalloonData
    {
        public float x;
        public float y;
        public float time;
        public float size;
        public float up;
        public string text;
        public bool isWait;
        public bool isNext;

        /// <summary>
        /// Unlike SEData, JumpData and EmotionData, isWait starts true here. Size starts at 52,
        /// time and up at 1.0, and the position at (0, 0).
        /// </summary>
        public BalloonData()
        {
            x = 0;
            y = 0;
            time = 1.0f;
            size = 52;
            up = 1.0f;
            text = string.Empty;
            isWait = true;
            isNext = true;
        }

        public static BalloonData CreateBalloonData(List<string> data)
        {
            BalloonData balloonData = new BalloonData();
            foreach (string unit in data)
            {
                string commandText = unit.Replace(" ", string.Empty);
                List<string> splitList = new List<string>(commandText.Split('='));
                // This switch has no default branch, but unknown keys still match no case and
                // change nothing.
                switch (splitList[0])
                {
                    case "x":
                        {

                            float value;
                            if (float.TryParse(splitList[1], out value))
                            {
                                balloonData.x = value;
                            }
                            break;
                        }
                    case "y":
                        {
                            float value;
                            if (float.TryParse(splitList[1], out value))
                            {
                                balloonData.y = value;
                            }
                            break;
                        }
                    case "time":
                        {

                            float value;
                            if (float.TryParse(splitList[1], out value))
                            {
                                balloonData.time = value;
                            }
                            break;
                        }
                    case "size":
                        {
                            float value;
                            if (float.TryParse(splitList[1], out value))
                            {
                                balloonData.size = value;
                            }
                            break;
                        }
                    case "up":
                        {
                            float value;
                            if (float.TryParse(splitList[1], out value))
                            {
                                balloonData.up = value;
                            }
                            break;
                        }
                    case "text":
                        {
                            // The text has already lost its spaces, and anything after a second
                            // '=' is dropped: "text=a=b" stores "a".
                            balloonData.text = splitList[1];
                            break;
                        }

                    case "isWait":
                        {
                            bool value;
                            if (bool.TryParse(splitList[1], out value))
                            {
                                balloonData.isWait = value;
                            }
                            break;
                        }
                    case "isNext":
                        {
                            bool value;
                            if (bool.TryParse(splitList[1], out value))
                            {
                                balloonData.isNext = value;
                            }
                            break;
                        }
                }
            }
            return balloonData;
        }
    }

    /// <summary>
    /// Settings for a narration command: a shown name, text, a fade flag, the flow flags and a
    /// delay.
    /// </summary>
    public class NarrationData
    {
        public string showName;
        public string text;
        public bool isFade;
        public bool isWait;
        public bool isNext;
        public float delay;

        /// <summary>
        /// isWait and isNext both start false here, unlike every other class in this file that has
        /// isNext, where it starts true.
        /// </summary>
        public NarrationData()
        {
            showName = string.Empty;
            text = string.Empty;
            isFade = false;
            isWait = false;
            isNext = false;
            delay = 0f;
        }

        public static NarrationData CreateNarrationData(List<string> data)
        {
            NarrationData narrationData = new NarrationData();
            foreach (string unit in data)
            {
                string commandText = unit.Replace(" ", string.Empty);
                List<string> splitList = new List<string>(commandText.Split('='));
                switch (splitList[0])
                {
                    // The field names differ from the keys: "name" fills showName and "fade" fills
                    // isFade.
                    case "name":
                        {
                            narrationData.showName = splitList[1];
                            break;
                        }
                    case "text":
                        {
                            narrationData.text = splitList[1];
                            break;
                        }
                    case "fade":
                        {
                            bool value;
                            if (bool.TryParse(splitList[1], out value))
                            {
                                narrationData.isFade = value;
                            }
                            break;
                        }
                    case "isWait":
                        {
                            bool value;
                            if (bool.TryParse(splitList[1], out value))
                            {
                                narrationData.isWait = value;
                            }
                            break;
                        }
                    case "isNext":
                        {
                            bool value;
                            if (bool.TryParse(splitList[1], out value))
                            {
                                narrationData.isNext = value;
                            }
                            break;
                        }
                    case "delay":
                        {
                            float value;
                            // A delay that fails to parse keeps 0.
                            if (float.TryParse(splitList[1], out value))
                            {
                                narrationData.delay = value;
                            }
                            break;
                        }
                }
            }
            return narrationData;
        }
    }

    /// <summary>
    /// A list of target names, each mapped through GetHideType, plus the isHide flag.
    /// </summary>
    public class HideData
    {
        public List<string> nameList;
        public bool isHide;

        /// <summary>
        /// isHide starts true, so it changes only when an "isHide" entry parses as a boolean.
        /// </summary>
        public HideData()
        {
            nameList = new List<string>();
            isHide = true;
        }

        public static HideData CreateHideData(List<string> data)
        {
            HideData hideData = new HideData();
            foreach (string unit in data)
            {
                string commandText = unit.Replace(" ", string.Empty);
                List<string> splitList = new List<string>(commandText.Split('='));
                switch (splitList[0])
                {
                    case "name":
                        // A later "name" entry replaces the whole list, and each piece is
                        // translated before it is stored.
                        hideData.nameList = CreateNameList(splitList[1]);
                        break;
                    case "isHide":
                        bool value;
                        if (bool.TryParse(splitList[1], out value))
                        {
                            hideData.isHide = value;
                        }
                        break;
                }
            }
            return hideData;
        }

        // 配列を名前に転記
        private static List<string> CreateNameList(string text)
        {
            // The text is split like the other name lists, then each piece is mapped through
            // GetHideType, so "nameLabel&option" gives ["NameLabel", "Options"].
            text = PRIVITRAManager.ReplaceAny(text, "&＆", "&");
            List<string> splitList = new List<string>(text.Split('&'));
            List<string> nameList = new List<string>();
            foreach (string name in splitList)
            {
                nameList.Add(GetHideType(name));
            }
            return nameList;
        }

        // 引数から隠す物を取得
        private static string GetHideType(string type)
        {
            // Five short keys map to fixed names; for example, "soundLabel" gives
            // "soundNameLabel". Any other piece, including an empty one or an already full name
            // such as "NameLabel", is returned unchanged.
            switch (type)
            {
                case "nameLabel":
                    return "NameLabel";
                case "talkWindow":
                    return "TalkWindow";
                case "placeLabel":
                    return "placeLabel";
                case "soundLabel":
                    return "soundNameLabel";
                case "option":
                    return "Options";
                default:
                    break;
            }
            return type;
        }
    }

    /// <summary>
    /// Settings for a talk window command. The type is named like the window, but it only holds
    /// parsed values.
    /// </summary>
    public class TalkWindow
    {
        public float time;

        public bool isWait;
        public bool isNext;
        public bool isActive;

        /// <summary>
        /// Every flag starts true, including isActive, and time starts at 1.0.
        /// </summary>
        public TalkWindow()
        {
            time = 1.0f;
            isWait = true;
            isNext = true;
            isActive = true;
        }

        public static TalkWindow CreateTalkWindowData(List<string> data)
        {
            TalkWindow talkWindowData = new TalkWindow();
            foreach (string unit in data)
            {
                string commandText = unit.Replace(" ", string.Empty);
                List<string> splitList = new List<string>(commandText.Split('='));
                switch (splitList[0])
                {
                    // A time that fails to parse keeps 1.0.
                    case "time":
                        {
                            float value;
                            if (float.TryParse(splitList[1], out value))
                            {
                                talkWindowData.time = value;
                            }
                            break;
                        }
                    // isActive changes only through its own key; no other entry affects it.
                    case "isActive":
                        {
                            bool value;
                            if (bool.TryParse(splitList[1], out value))
                            {
                                talkWindowData.isActive = value;
                            }
                            break;
                        }
                    case "isWait":
                        {
                            bool value;
                            if (bool.TryParse(splitList[1], out value))
                            {
                                talkWindowData.isWait = value;
                            }
                            break;
                        }
                    case "isNext":
                        {
                            bool value;
                            if (bool.TryParse(splitList[1], out value))
                            {
                                talkWindowData.isNext = value;
                            }
                            break;
                        }
                }
            }
            return talkWindowData;
        }
    }

    /// <summary>
    /// Holds only a place string and the two flow flags.
    /// </summary>
    public class OtherData
    {
        public string place;

        public bool isWait;
        public bool isNext;

        /// <summary>
        /// Both flags start true and place starts empty.
        /// </summary>
        public OtherData()
        {
            place = string.Empty;
            isWait = true;
            isNext = true;
        }

        public static OtherData CreateOtherData(List<string> data)
        {
            OtherData otherData = new OtherData();
            foreach (string unit in data)
            {
                string commandText = unit.Replace(" ", string.Empty);
                List<string> splitList = new List<string>(commandText.Split('='));
                switch (splitList[0])
                {
                    case "place":
                        {
                            // place is stored exactly as given, after spaces are stripped;
                            // "place=" stores an empty string.
                            otherData.place = splitList[1];
                            break;
                        }
                    case "isWait":
                        {
                            bool value;
                            if (bool.TryParse(splitList[1], out value))
                            {
                                otherData.isWait = value;
                            }
                            break;
                        }
                    case "isNext":
                        {
                            bool value;
                            if (bool.TryParse(splitList[1], out value))
                            {
                                otherData.isNext = value;
                            }
                            break;
                        }
                }
            }
            return otherData;
        }
    }
}
