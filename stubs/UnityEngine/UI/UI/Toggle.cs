// Stand-in for the Unity engine: UnityEngine.UI.Toggle and ToggleGroup (isOn fires onValueChanged on a
// change; a click flips it; a group keeps at most one on).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Only a pointer click flips it here; Unity's Toggle also flips on a submit event, which this
    /// stub does not handle.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        public enum ToggleTransition { None = 0, Fade = 1 }

        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public Graphic graphic;
        [SerializeField] ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        protected Toggle() { }

        /// <summary>Setting it to a new value fires onValueChanged.</summary>
        public bool isOn { get { return m_IsOn; } set { Set(value); } }

        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group, false);
            PlayEffect(true);
        }

        protected override void OnDisable()
        {
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (setMemberValue) m_Group = newGroup;
            if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
            if (newGroup != null && m_IsOn && IsActive()) newGroup.NotifyToggleOn(this);
        }

        void Set(bool value, bool sendCallback = true)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            PlayEffect(toggleTransition == ToggleTransition.None);
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        void PlayEffect(bool instant)
        {
            if (graphic == null) return;
            graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, instant ? 0f : 0.1f, true);
        }

        void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        /// <summary>A left click flips isOn.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            InternalToggle();
        }
    }

    [DisallowMultipleComponent]
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        [NonSerialized] protected List<Toggle> m_Toggles = new List<Toggle>();

        protected ToggleGroup() { }

        List<Toggle> Toggles { get { return m_Toggles ?? (m_Toggles = new List<Toggle>()); } }

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        protected override void Start()
        {
            EnsureValidState();
            base.Start();
        }

        protected override void OnEnable()
        {
            EnsureValidState();
            base.OnEnable();
        }

        void ValidateToggleIsInGroup(Toggle toggle)
        {
            if (toggle == null || !Toggles.Contains(toggle))
                throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", toggle, this));
        }

        /// <summary>Turns the other toggles of the group off.</summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            ValidateToggleIsInGroup(toggle);
            foreach (Toggle t in Toggles.ToArray())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false;
                else t.SetIsOnWithoutNotify(false);
            }
        }

        public void UnregisterToggle(Toggle toggle) { Toggles.Remove(toggle); }

        public void RegisterToggle(Toggle toggle)
        {
            if (!Toggles.Contains(toggle)) Toggles.Add(toggle);
        }

        public void EnsureValidState()
        {
            // This stub first drops destroyed or null toggles from the list; Unity's group does
            // not prune the list here.
            Toggles.RemoveAll(t => t == null);
            if (!allowSwitchOff && !AnyTogglesOn() && Toggles.Count != 0)
            {
                Toggles[0].isOn = true;
                NotifyToggleOn(Toggles[0]);
            }
            IEnumerable<Toggle> active = ActiveToggles();
            if (active.Count() > 1)
            {
                Toggle first = GetFirstActiveToggle();
                foreach (Toggle t in active.ToArray())
                {
                    if (t == first) continue;
                    t.isOn = false;
                }
            }
        }

        public bool AnyTogglesOn() { return Toggles.Find(x => x != null && x.isOn) != null; }

        public IEnumerable<Toggle> ActiveToggles() { return Toggles.Where(x => x != null && x.isOn); }

        public Toggle GetFirstActiveToggle() { return ActiveToggles().FirstOrDefault(); }
    }
}
