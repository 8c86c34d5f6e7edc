/*
 * Shows and hides the direct children of the scene's Canvas as panels, animating each one with its
 * DOTweenAnimation components tagged ShowID or HideID. Initialize must run first to register
 * panels by name, and calls by name find nothing before that. While a panel's animation runs, its
 * name sits in TweenedPanels, which blocks a second show or hide until the completion handler
 * clears it. Around each animation, panels and their children receive OnOpening/OnOpened or
 * OnClosing/OnClosed messages. These are followed by the optional callback and then the
 * ShowCompleted or HideCompleted event.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class PanelManager {

	static PanelManager instance;
	Dictionary<string, RectTransform> Panels = new Dictionary<string, RectTransform>();
	List<string> TweenedPanels = new List<string>();

	public System.Action<RectTransform> ShowCompleted;
	public System.Action<RectTransform> HideCompleted;

	public bool StartHidden = true;
	public string HideID = "Hide";
	public string ShowID = "Show";

	public PanelManager() {
	}

	public static PanelManager Instance {
		get {
			if(instance == null) {
				instance = new PanelManager();
			}
			return instance;
		}
	}

	public void Initialize() {
		Panels.Clear();
		TweenedPanels.Clear();

		Canvas canvas = UnityEngine.Object.FindObjectOfType<Canvas>();

		// Only direct children of the first Canvas found are registered, and two children with the
		// same name make Add throw.
		foreach(RectTransform panel in canvas.transform) {
			Panels.Add(panel.name, panel);
			if(StartHidden) {
				ForceHide(panel);
			}
		}
	}

	void ForceHide(RectTransform panel) {
		foreach(DOTweenAnimation animation in panel.GetComponentsInChildren<DOTweenAnimation>()) {
			if(animation.id == HideID) {
				// Completing the hide tween at once snaps the panel to its hidden end state before
				// it is deactivated, so the first show animates from there.
				animation.CreateTween();
				animation.tween.Complete();
			}
		}
		panel.gameObject.SetActive(false);
	}

	public void HidePanel(string name, Action callback = null) {
		RectTransform panel;

		if(Panels.TryGetValue(name, out panel)) {
			HidePanel(panel, callback);
		}
	}

	public void HidePanel(RectTransform panel, Action callback = null) {
		if(panel.gameObject.activeSelf && !TweenedPanels.Contains(panel.name)) {

			TweenedPanels.Add(panel.name);

			panel.BroadcastMessage("OnClosing", SendMessageOptions.DontRequireReceiver);

			Sequence sequence = DOTween.Sequence();

			foreach(DOTweenAnimation animation in panel.GetComponentsInChildren<DOTweenAnimation>()) {
				if(animation.id == HideID) {
					animation.CreateTween();
					// All hide tweens are inserted at time zero and run together, so the sequence
					// lasts as long as the longest one.
					sequence.Insert(0, animation.tween);
				}
			}

			sequence.OnComplete(() => { OnHideComplete(panel, callback); });
			sequence.Play();
		}
	}

	void OnHideComplete(RectTransform panel, Action callback) {
		// OnClosed is sent before deactivation because BroadcastMessage does not reach inactive
		// objects.
		panel.BroadcastMessage("OnClosed", SendMessageOptions.DontRequireReceiver);
		panel.gameObject.SetActive(false);
		TweenedPanels.Remove(panel.name);
		if(callback != null) {
			callback();
		}
		if(HideCompleted != null) {
			HideCompleted(panel);
		}
	}

	public void ShowPanel(string name, Action callback = null) {
		RectTransform panel;

		if(Panels.TryGetValue(name, out panel)) {
			ShowPanel(panel, callback);
		}
	}

	public void ShowPanel(RectTransform panel, Action callback = null) {
		if(!panel.gameObject.activeSelf && !TweenedPanels.Contains(panel.name)) {

			TweenedPanels.Add(panel.name);

			// The panel is activated first because BroadcastMessage and GetComponentsInChildren
			// skip inactive objects. Otherwise the opening message and the show tweens would be
			// missed.
			panel.gameObject.SetActive(true);

			panel.BroadcastMessage("OnOpening", SendMessageOptions.DontRequireReceiver);

			Sequence sequence = DOTween.Sequence();

			foreach(DOTweenAnimation animation in panel.GetComponentsInChildren<DOTweenAnimation>()) {
				if(animation.id == ShowID) {
					animation.CreateTween();
					sequence.Insert(0, animation.tween);
				}
			}

			sequence.OnComplete(() => OnShowComplete(panel, callback));
			sequence.Play();
		}
	}

	void OnShowComplete(RectTransform panel, Action callback) {
		panel.BroadcastMessage("OnOpened", SendMessageOptions.DontRequireReceiver);
		TweenedPanels.Remove(panel.name);
		if(callback != null) {
			callback();
		}
		if(ShowCompleted != null) {
			ShowCompleted(panel);
		}
	}

	/// <summary>
	/// Panels that are already hidden or still animating are skipped.
	/// </summary>
	public void HideAll() {
		foreach(RectTransform panel in Panels.Values) {
			HidePanel(panel, null);
		}
	}

	public void ShowAll() {
		foreach(RectTransform panel in Panels.Values) {
			ShowPanel(panel, null);
		}
	}

	public RectTransform GetPanel(string name) {
		RectTransform panel;
		Panels.TryGetValue(name, out panel);
		return panel;
	}
}
