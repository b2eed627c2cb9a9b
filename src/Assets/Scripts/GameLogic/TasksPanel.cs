/*
 * Shows the level's task list and plays a one-time completion sequence for each task. Start
 * subscribes UpdateTasks to TaskManager's task-changed event and sizes the per-slot state arrays
 * from tasksTexts. UpdateTasks rewrites each slot's text with its remaining count and hides slots
 * whose type is NONE. When a count reaches zero it starts IE_AnimTaskEnd, which sweeps a particle
 * effect across the text and then strikes the text through and recolours it. isTaskAnimate and
 * isTaskFinished make sure each slot runs that sequence once. tasksTexts, tasksIcons and
 * tasksEndEffect must have at least as many entries as TaskManager.taskType, because all four are
 * read with the same index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace TimeManagerEngine
{
	public class TasksPanel : MonoBehaviour
	{
		public tk2dSpriteCollectionData taskIconsAtlas;
		public tk2dTextMesh[] tasks;
		public Text[] tasksTexts;
		public tk2dBaseSprite[] tasksIcons;
		public ParticleSystem[] tasksEndEffect;
		private Vector3 startTaskPos = new Vector3(-700, 90, 0); // task_1 and further task positions
		private Vector3 currTaskPos = Vector3.zero; // job variable
		private GameObject[] tasksParent;
		private bool[] isTaskAnimate;
		private bool[] isTaskFinished;
		private Bounds textBoundsPrev;
		private Bounds textBoundsCurr;
		private float offCol = 80;
		private float offRow = -45; // row offset
		private float maxPosX = 220; // max X position
		private int taskTotalAmount;
		/// <summary>
		/// Shared loop counter used by both Start and UpdateTasks. Coroutines run on the main
		/// thread, so the two loops never overlap.
		/// </summary>
		private int i; // index var
		private char strikethroughChar = '̶';   // combining strikethrough char used in GetStrikethroughText

		public Color colorSolve;
		public Color colorNotSolve;

		/// <summary>
		/// Puts the combining stroke before every character and once more at the end, so n
		/// characters become 2n+1. For example "Wood (0)", which has 8 characters, comes back with
		/// 17.
		/// </summary>
		private string GetStrikethroughText(string text)
		{
			string strikeText = ""; //this is the modified text

			for (int i = 0; i < text.Length; i++){
				strikeText += strikethroughChar; // insert the combining stroke before EVERY visible character
				strikeText += text [i]; // add the original character
			}

			strikeText += strikethroughChar; // So the entire text is strokethrough, even the last char

			return strikeText;
		}

		/// <summary>
		/// Slots whose Text is not assigned keep a null parent and false flags. UpdateTasks later
		/// skips them through its null checks.
		/// </summary>
		private void Start() {
			TaskManager.Instance.event_taskChanged += UpdateTasks;

			tasksParent = new GameObject[tasksTexts.Length];
			isTaskFinished = new bool[tasksTexts.Length];
			isTaskAnimate = new bool[tasksTexts.Length];

			for (i = 0; i < tasksTexts.Length; i++) {
				if(tasksTexts[i]){
					tasksParent[i] = tasksTexts[i].transform.parent.gameObject;
					isTaskFinished[i] = false;
					isTaskAnimate[i] = false;
				}
			}
		}

		/// <summary>
		/// The remaining count is amount minus collected, clamped at 0. For example, an amount of 5
		/// with 3 collected shows "Name (2)". Once the count is 0, the slot gets the solved icon
		/// and "(0)" text, and its animation starts. Setting taskAmount to 0 keeps the count at 0
		/// on later calls.
		/// </summary>
		private void UpdateTasks() {
			for (i = 0; i < TaskManager.Instance.taskType.Length; i++) {
				if (TaskManager.Instance.taskType [i] != TaskType.NONE) {
					taskTotalAmount = Mathf.Max (0, TaskManager.Instance.taskAmount [i] - TaskManager.Instance.taskHaveAmount [i]);
					//task not complete
					if (taskTotalAmount > 0) {
						if (tasksTexts [i]) {
							tasksTexts [i].text = LocalizationManager.GetLocalizedString (GameConsts.TaskToString (TaskManager.Instance.taskType [i])) + " (" + taskTotalAmount.ToString () + ")";
						}

					//task complete
					} else if (!isTaskFinished [i] && !isTaskAnimate [i]) {
						//task_solved icon
						tasksIcons[i].SetSprite(taskIconsAtlas, "task_solved");

						//task text with the remaining amount
						if (tasksTexts [i]) {
							tasksTexts [i].text = LocalizationManager.GetLocalizedString (GameConsts.TaskToString (TaskManager.Instance.taskType [i])) + " (" + taskTotalAmount.ToString () + ")";
						}

						//mark not to update any more this index
						  TaskManager.Instance.taskAmount [i] = 0;

						//mark not to play any more this index
						  isTaskAnimate [i] = true;

						//play shining animation & marking that it's already played
						StartCoroutine (IE_AnimTaskEnd (i));

						AudioManager.I.PlaySound (AudioClipId.sound_task_completed);
					}
					// Every slot that is not finished is painted colorNotSolve, including one
					// whose end animation is still running. Only IE_AnimTaskEnd switches a slot to
					// colorSolve.
					if (tasksTexts [i] && !isTaskFinished [i]) {
						tasksTexts [i].color = colorNotSolve;
					}
				} else if (tasksParent [i]) {
					tasksParent [i].SetActive (false);
				}
			}
		}

		private void UpdateTaskPosition(int index){
			if (index == 0) {
				tasksParent [index].transform.localPosition = startTaskPos;
			} else {
				textBoundsPrev = tasks [index - 1].GetEstimatedMeshBoundsForString (tasks [index - 1].text);
				textBoundsCurr = tasks [index].GetEstimatedMeshBoundsForString (tasks [index].text);
				currTaskPos = tasksParent [index - 1].transform.localPosition;
				currTaskPos.x += textBoundsPrev.size.x;
				if (tasksParent [index - 1].activeSelf) {
					currTaskPos.x += offCol;
				}
					
				if (currTaskPos.x + textBoundsCurr.size.x > maxPosX) {
					currTaskPos.x = startTaskPos.x;
					currTaskPos.y += offRow;
				}

				tasksParent [index].transform.localPosition = currTaskPos;
			}
		}

		/// <summary>
		/// Measures the text's preferred size with the generation settings of its own rect. The
		/// returned box is centred on the rect's local position, so its x size is the rendered text
		/// width.
		/// </summary>
		private Bounds GetTextBounds(Text text) {
			TextGenerationSettings settings = text.GetGenerationSettings(text.rectTransform.rect.size);

			float width = text.cachedTextGenerator.GetPreferredWidth(text.text, settings);
			float height = text.cachedTextGenerator.GetPreferredHeight(text.text, settings);

			return new Bounds(text.rectTransform.localPosition, new Vector3(width, height, 0));
		}

		/// <summary>
		/// The effect starts at the left edge of the text, which is its centre minus half the
		/// measured width. It moves right at 300 units per second of guiDTime and bounces at the
		/// right edge. Back at the left edge it is stopped, and the loop ends once the particle
		/// system stops playing. For a text 150 wide, the full sweep takes about one second unless
		/// the system stops sooner.
		/// </summary>
		IEnumerator IE_AnimTaskEnd(int index) {
			Bounds textBounds = GetTextBounds (tasksTexts [index]);
			Vector3 startEffectPos = tasksTexts [index].transform.localPosition + Vector3.left * (textBounds.size.x / 2);
			Vector3 endEffectPos = startEffectPos;
			endEffectPos.x += textBounds.size.x;
			Vector3 effectPos = startEffectPos;
			effectPos.z = tasksEndEffect [index].transform.localPosition.z;
			float moveEffectSpeed = 300;
			float dir = 1;
			tasksEndEffect [index].gameObject.SetActive (true);
			tasksEndEffect [index].Play ();
			while (tasksEndEffect [index].isPlaying) {
				effectPos.x = effectPos.x + (dir * moveEffectSpeed * AppTimer.Instance.guiDTime);
				if (dir > 0 && effectPos.x > endEffectPos.x) {
					effectPos.x = endEffectPos.x;
					dir *= -1;
				} else if (dir < 0 && effectPos.x < startEffectPos.x) {
					effectPos.x = startEffectPos.x;
					dir *= -1;
					//guarantee it'll end earlier than it should have (with shining part alpha colouring)
					tasksEndEffect [index].Stop();
				}
				tasksEndEffect [index].transform.localPosition = effectPos;
				// Waits one frame before moving the effect again.
				yield return 0;
			}

			isTaskFinished [index] = true;
			isTaskAnimate [index] = false;

			//task with strikethrough text
			if (tasksTexts [index]) {
				// The strikethrough is applied to the current text, which already ends in "(0)".
				tasksTexts [index].text = GetStrikethroughText(tasksTexts [index].text);
				tasksTexts [index].color = colorSolve;
			}

			//if no task animation is running any more - refresh tasks
			bool finishAllTasks = true;
			foreach (bool taskAnimVal in isTaskAnimate) {
				if (taskAnimVal) {
					finishAllTasks = false;	
					break;
				}
			}
			// The refresh runs only after the last running animation ends. Finished slots are
			// skipped on that pass, so their struck text and solved colour stay as they are.
			if (finishAllTasks) {
				UpdateTasks ();
			}
		}
	}
}
