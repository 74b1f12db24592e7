/*
 * The info button handler: it reads the training and leader chosen in child dropdowns. It shows
 * the training info panel only when a training is chosen, and the leader may be null.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;
using Tutorial;

namespace Training
{
	public class PaneTrainScript : MonoBehaviour
	{

		public void OnBtnInfo()
		{
			TrainingStrategy training = transform.Find("SelectTraining").GetComponent<SelectTrainingScript>().GetSelectedTraining();
			Person leader = transform.Find("SelectLeader").GetComponent<SelectLeaderScript>().GetSelectedLeader();

			if (training != null)
			{
				PaneTrainingInfoScript paneTrainingInfoScript = PaneTrainingInfoScript.Instance;
				paneTrainingInfoScript.ShowTrainingInfo(training, leader);
			}

		}
	}
}
