/*
 * Singleton that runs one tutorial section at a time. StartUnlockSection loads a JSON section
 * chosen by scene and unlock id. ExecuteStep then runs its steps in order: Finish steps advance at
 * once, and a Continue step pauses the run until that step calls NextStep. When the steps run out,
 * onEndTutorial fires and the section state resets. A pending unlock request from a step is
 * handled at the end of ExecuteStep, either right away or once onChangeUnlockId fires.
 * NavigateButton overlays a navigator prefab on a button's rect.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MUTutorial
{
    public class Manager
    {
        /// <summary>
        /// Created lazily by main. Cleanup swaps in a fresh instance, which drops the running
        /// section and every event subscriber.
        /// </summary>
        private static Manager _main;

        private int _tutorialUnlock;
        private GameObject _displayRoot;

        /// <summary>
        /// Null while no section is running. _sectionId is the unlock id the section was loaded
        /// for, and _sectionStep is the index of the step being run.
        /// </summary>
        private Section _section;
        private int _sectionId;
        private int _sectionStep;
        private bool _requestUnlockSection = false;

        public event Action onChangeUnlockId;
        public event Action<int> onEndTutorial;
        public event Action<ActionBase> onStepEnd;
        public event Action onStartFarm;
        public event Action onStartQuest;
        public event Action onStartDojo;
        public event Action onStartScout;
        public event Action onStartWorldMap;

        private Manager()
        {
        }

        public static Manager main {
            get {
                if (_main == null) {
                    _main = new Manager();
                }
                return _main;
            }
        }

        public static void Cleanup()
        {
            Manager._main = new Manager();
        }

        protected Manager manager
        {
            get { return main; }
        }

        public int tutorialUnlock
        {
            get { return _tutorialUnlock; }
        }

        public GameObject displayRoot
        {
            get { return null; }
            set
            {
                _displayRoot = value;
            }
        }

        ~Manager()
        {
        }

        /// <summary>
        /// Returns false without loading when the unlock id equals _sectionId, when the scene is
        /// not recognized, or when no resource exists. For example, unlock id 3 in
        /// "DragonPortScene" loads "Tutorial/quest000003".
        /// </summary>
        public bool StartUnlockSection()
        {
            if (this._tutorialUnlock == this._sectionId) {
                return false;
            }

            string prefix;
            switch(Application.loadedLevelName) {
                case "MainScene": prefix = "farm"; break;
                case "DragonPortScene": prefix = "quest"; break;
                case "KSDojoScene": prefix = "dojo"; break;
                default: return false;
            }

            Section section = ReadSectionJson(prefix, _tutorialUnlock);
            if (section == null) {
                return false;
            }

            // State is only overwritten after a successful load, so a failed attempt leaves any
            // running section untouched.
            _sectionId = _tutorialUnlock;
            _section = section;
            _sectionStep = 0;
            // If every step returns Finish, the whole section runs and ends here, including
            // onEndTutorial, before this returns true.
            ExecuteStep();

            return true;
        }

        /// <summary>
        /// Only sets a flag. ExecuteStep acts on it after its step loop, so a request made by a
        /// step never interrupts the steps that follow it.
        /// </summary>
        public void RequestUnlockSection()
        {
            _requestUnlockSection = true;
        }

        #region Delegate

        public void AlreadyRead(System.Action completion)
        {
        }

        #endregion

        /// <summary>
        /// Called through ActionBase.Next by the paused step when its work is done. It finishes
        /// that step, reports it through onStepEnd, and resumes at the following step. A section
        /// must be running with _sectionStep in range. Steps that return Finish inside ExecuteStep
        /// do not raise onStepEnd.
        /// </summary>
        public void NextStep()
        {
            _section.steps[_sectionStep].Finish();
                Debug.Log(string.Format("_sectionStep {0}", _sectionStep));            
            if (onStepEnd != null) { onStepEnd(_section.steps[_sectionStep]); }

            ++_sectionStep;
            ExecuteStep();
        }

        /// <summary>
        /// Runs steps from _sectionStep onward and stops at the first Continue, leaving the index
        /// on that step for NextStep. For example, with results Finish, Finish, Continue, Finish,
        /// steps 0 and 1 finish and the loop stops at 2. After NextStep, step 3 runs and the
        /// section ends.
        /// </summary>
        public void ExecuteStep()
        {
            bool proceed = true;
            while (proceed && _sectionStep < _section.steps.Count) {
                ActionBase step = _section.steps[_sectionStep];
                switch (step.Execute()) {
                    case ActionBase.ExecuteResult.Finish:
                        step.Finish();
                        ++_sectionStep;
                        break;

                    case ActionBase.ExecuteResult.Continue:
                        proceed = false;
                        break;
                }
            }

            // Captured before the reset below writes 0, so the request check compares against the
            // section that just ran.
            int prevUnlockId = _sectionId;

            if (_sectionStep >= _section.steps.Count) {
                if (onEndTutorial != null) { onEndTutorial(_sectionId); }
                _section = null;
                _sectionId = 0;
                _sectionStep = 0;
            }

            if (_requestUnlockSection) {
                _requestUnlockSection = false;
                // If the unlock id has already moved past that section, the next section starts
                // now. Otherwise the start waits for the next onChangeUnlockId.
                if (prevUnlockId != _tutorialUnlock) {
                    StartUnlockSection();
                } else {
                    // The handler unsubscribes itself on its first call, so one request starts at
                    // most one section.
                    onChangeUnlockId += OnChangeUnlockIdAndStartRequest;
                }
            }
        }

        private void OnChangeUnlockIdAndStartRequest()
        {
            // Unsubscribes before starting, because StartUnlockSection can re-enter ExecuteStep
            // and subscribe again.
            onChangeUnlockId -= OnChangeUnlockIdAndStartRequest;
            StartUnlockSection();
        }

        #region Section

        /// <summary>
        /// Parsed from the section JSON. Each "steps" entry must be a dictionary whose "command"
        /// names a registered step class. Other entries and unknown commands are skipped silently,
        /// and ReadJson still returns true.
        /// </summary>
        public class Section : PRITALIX.JWData
        {
            private List<ActionBase> _steps;

            public Section() { }

            public List<ActionBase> steps {
                get { return _steps; }
            }

            public override bool ReadJson(IDictionary jsonDictionary, PRITALIX.JWData parent)
            {
                _steps = new List<ActionBase>();

                var jsonSteps = PRITALIX.SafeValue.GetList(jsonDictionary, "steps");
                foreach (var _jsonStep in jsonSteps) {
                    var jsonStep = PRITALIX.SafeValue.AsDictionary(_jsonStep);
                    if (jsonStep != null) {
                        var step = Command.Creator.Create(PRITALIX.SafeValue.GetString(jsonStep, "command"));
                        if (step != null) {
                            // Each step reads its own properties from the same entry, for example
                            // wait reads "time".
                            step.ReadJson(jsonStep, this);
                            _steps.Add(step);
                        }
                    }
                }
                return true;
            }
        }

        #endregion

        static Section ReadSectionJson(string prefix, int tutorialId)
        {
            // D6 zero-pads the id to six digits: prefix "farm" with id 12 gives
            // "Tutorial/farm000012".
            string path = string.Format("Tutorial/{0}{1:D6}", prefix, tutorialId);
            TextAsset textAsset = Resources.Load(path) as TextAsset;
            if (textAsset != null) {
                // A missing resource falls through to null, which makes StartUnlockSection return
                // false.
                return PRITALIX.JWData.CreateWithJsonString<Section>(textAsset.text);
            }
            
            return null;
        }

        public void SetUiLock(bool lock_)
        {
        }

        private MUUIButtonNavigator _buttonNavigator;

        /// <summary>
        /// Replaces any existing navigator and places the prefab under displayRoot. The button rect
        /// is converted into the navigator's local space to become its clipRect. If the prefab is
        /// missing, nothing new is shown.
        /// </summary>
        public void NavigateButton(MUIButton button, bool naviVisible)
        {
            ClearNavigateButton();

            GameObject prefab = Resources.Load("Tutorial/JKUIButtonNavigator") as GameObject;
            if (prefab == null) { return; }
            GameObject instance = GameObject.Instantiate(prefab) as GameObject;
            instance.transform.SetParent(Manager.main.displayRoot.transform, false);
            _buttonNavigator = instance.GetComponent<MUUIButtonNavigator>();

            var rect = button.buttonRect;
            var canvas = button.transform.GetComponentInParent<Canvas>();
            var cameraComp = canvas != null ? canvas.GetComponentInChildren<Camera>() : null;
            var camera = main.displayRoot.GetComponentInChildren<Camera>();
            // Converts through screen space only when both cameras are found. Size is scaled by
            // the ratio of orthographic sizes: a tutorial camera of 5 and a button camera of 10
            // halve the rect.
            if (cameraComp != null && camera != null) {
                // スクリーン座標に変換してチュートリアルのカメラのローカル座標に変換
                Vector3 p = cameraComp.WorldToScreenPoint(rect.center);
                var scale = camera.orthographicSize / cameraComp.orthographicSize;
                rect.center = camera.ScreenToWorldPoint(p);
                rect.size = new Vector2(rect.size.x * scale, rect.size.y * scale);
            }

            // Only the center goes through the matrix, so the size is divided by lossyScale
            // separately. For example, a scale of (2, 2) turns 100x40 into 50x20.
            rect.center = _buttonNavigator.transform.worldToLocalMatrix.MultiplyPoint(rect.center);

            var s = _buttonNavigator.transform.lossyScale;
            rect.size = new Vector2(rect.size.x / s.x, rect.size.y / s.y);

            _buttonNavigator.clipRect = rect;
            _buttonNavigator.naviVisible = naviVisible;
        }

        /// <summary>
        /// Does nothing when no navigator exists.
        /// </summary>
        public void ClearNavigateButton()
        {
            if (_buttonNavigator != null) {
                GameObject.Destroy(_buttonNavigator.gameObject);
                _buttonNavigator = null;
            }
        }

        /// <summary>
        /// True for unlock ids 1 through 499, and false for 0 and for 500 or more.
        /// </summary>
        public bool notTimeProceed {
            get {
                return _tutorialUnlock != 0 && _tutorialUnlock < 500;
            }
        }
    }
}
