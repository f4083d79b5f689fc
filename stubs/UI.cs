// Stand-in for the Unity engine (no engine here): canvas, canvas scaler, image, button, UnityEvent and the event system.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int targetDisplay;
        public float scaleFactor = 1f;
        public float referencePixelsPerUnit = 100f;

        public Vector2 renderingDisplaySize { get { return new Vector2(Screen.width, Screen.height); } }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : MonoBehaviour
    {
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }

        [SerializeField] protected ScreenMatchMode m_ScreenMatchMode;
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] protected float m_MatchWidthOrHeight;
        [SerializeField] protected float m_ReferencePixelsPerUnit = 100f;

        protected virtual void HandleScaleWithScreenSize()
        {
            // m_ScreenMatchMode is ignored, so every scaler blends the width and height logs as
            // Unity does for MatchWidthOrHeight; Unity instead takes the smaller factor for Expand
            // and the larger for Shrink.
            float w = Mathf.Log(Screen.width / m_ReferenceResolution.x, 2f);
            float h = Mathf.Log(Screen.height / m_ReferenceResolution.y, 2f);
            SetScaleFactor(Mathf.Pow(2f, Mathf.Lerp(w, h, m_MatchWidthOrHeight)));
            SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
        }

        protected void SetScaleFactor(float scaleFactor)
        {
            Canvas c = GetComponent<Canvas>();
            if (c != null) c.scaleFactor = scaleFactor;
        }

        protected void SetReferencePixelsPerUnit(float referencePixelsPerUnit)
        {
            Canvas c = GetComponent<Canvas>();
            if (c != null) c.referencePixelsPerUnit = referencePixelsPerUnit;
        }

        internal static void ScaleAll()
        {
            foreach (CanvasScaler s in Host.Live<CanvasScaler>())
            {
                if (!s.enabled) continue;
                try { s.HandleScaleWithScreenSize(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> enabledOnes = new List<EventSystem>();
        private GameObject selected;

        /// <summary>
        /// Here the most recently enabled system is current, whereas Unity returns the first one in
        /// its enabled list.
        /// </summary>
        public static EventSystem current { get { return enabledOnes.Count > 0 ? enabledOnes[enabledOnes.Count - 1] : null; } }

        public GameObject currentSelectedGameObject { get { return selected != null ? selected : null; } }

        public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }

        internal override void EngineEnable() { enabledOnes.Add(this); }
        internal override void EngineDisable() { enabledOnes.Remove(this); }

        internal static void Submit()
        {
            GameObject go = current != null ? current.currentSelectedGameObject : null;
            if (go == null || !go.activeInHierarchy || !Input.GetButtonDown("Submit")) return;
            Button b = go.GetComponent<Button>();
            if (b == null || !b.isActiveAndEnabled) return;
            try { b.onClick.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
