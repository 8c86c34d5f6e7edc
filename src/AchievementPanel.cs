/*
 * Queues achievements to announce and shows them one at a time in the panel registered as
 * "Achievement", filling in its icon, title and description. Show unlocks the achievement through
 * AchievementManager and only queues ones that were still locked. Once the shown panel has finished
 * hiding, the next queued one is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AchievementPanel : MonoBehaviour {

	bool isVisible;
	Queue<Achievement> achievementToShow = new Queue<Achievement>();

	Image image;
	Text title;
	Text description;

	/// <summary>
	/// Expects child objects named Image, Title and Description that carry the matching components.
	/// </summary>
	void Awake () {
		image = transform.Find("Image").GetComponent<Image>();
		title = transform.Find("Title").GetComponent<Text>();
		description = transform.Find("Description").GetComponent<Text>();

	}

	public void Show(int id) {
		var achievement = AchievementManager.Get(id);
		if (achievement.IsLocked) {
			AchievementManager.Unlock(id);
			achievementToShow.Enqueue(achievement);
			ShowNext();
		}
	}

	void ShowNext() {
		// While isVisible is set, any further achievements stay in the queue.
		if(!isVisible && achievementToShow.Count>0) {
			// Listening only while shown, since hiding may deactivate this object before the event.
			PanelManager.Instance.HideCompleted += OnHideCompleted;
			PanelManager.Instance.ShowPanel("Achievement");
			isVisible = true;

			var achievement = achievementToShow.Dequeue();
			image.sprite = achievement.Icon;
			title.text = achievement.Name;
			description.text = achievement.Description;
		}
	}

	void OnHideCompleted(RectTransform panel) {
		if (panel.name == "Achievement") {
			PanelManager.Instance.HideCompleted -= OnHideCompleted;
			isVisible = false;
			ShowNext();
		}
	}

}
