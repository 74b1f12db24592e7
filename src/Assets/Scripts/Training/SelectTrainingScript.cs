/*
 * Wraps a Dropdown whose option index matches trainingList. Index 0 means no training, so the list
 * entry at 0 is never returned.
 */
using Common;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Training
{
	public class SelectTrainingScript : MonoBehaviour
	{
		private List<TrainingStrategy> trainingList = new List<TrainingStrategy>();

		public int PlaceId;

		public List<TrainingStrategy> TrainingList
		{
			get { return trainingList; }
			set { trainingList = value; }
		}

		public void SetSelectedTraining(TrainingStrategy t)
		{
			if (t == null)
			{
				// Null selects the "no training" option at index 0.
				this.transform.GetComponent<Dropdown>().value = 0;
				return;
			}
			this.transform.GetComponent<Dropdown>().value = trainingList.IndexOf(t);
		}

		public TrainingStrategy GetSelectedTraining()
		{
			if (this.transform.GetComponent<Dropdown>().value == 0)
			{
				return null;
			}

			return trainingList[this.transform.GetComponent<Dropdown>().value];
		}

		public void OnValueChanged()
		{
			// Lets the scene refresh the data for this place before the tutorial check.
			TrainingSceneScript.Instance.SetTrainingData(PlaceId);

			if (GameData.IsTutorialWaiting && GameData.TutorialPhase == 1)
			{
				// Tutorial phase 1 advances only once a real training, not index 0, is chosen.
				if (GetSelectedTraining() == null)
				{
					return;
				}
				GameData.TutorialPhase++;
				GameData.IsTutorialWaiting = false;
			}
		}
	}
}
