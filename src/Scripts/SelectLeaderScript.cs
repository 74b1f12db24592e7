/*
 * Keeps a Dropdown and a parallel leaders list in step: option 0 means no leader and option i+1
 * stands for leaders[i]. Adding or removing resets the selection to option 0; a selection change
 * notifies the training scene and may advance the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class SelectLeaderScript : MonoBehaviour
{
	public int PlaceId;

	private List<Person> leaders = new List<Person>();

	public void SetSelectedLeader(Person leader)
	{
		// IndexOf gives -1 for an unlisted leader, so the dropdown falls back to option 0.
		transform.GetComponent<Dropdown>().value = leaders.IndexOf(leader) + 1;
	}

	public Person GetSelectedLeader()
	{
		Dropdown dropLeaders = transform.GetComponent<Dropdown>();

		// Option 0 maps to null; value 2 maps to leaders[1].
		if (dropLeaders.value <= 0)
		{
			return null;
		}
		else
		{
			return leaders[dropLeaders.value - 1];
		}
	}
	
	public void AddLeader(Person leader)
	{
		if (leader == null) return;

		Dropdown dropLeader = transform.GetComponent<Dropdown>();
		dropLeader.options.Add(new Dropdown.OptionData(){ text = leader.NameFirst + leader.NameLast });
		dropLeader.value = 0;
		leaders.Add(leader);
	}

	public Player RemoveLeader(Player leader)
	{
		Dropdown dropLeader = transform.GetComponent<Dropdown>();
		Dropdown.OptionData option = SearchOption(dropLeader, leader);
		dropLeader.options.Remove(option);
		dropLeader.value = 0;
		leaders.Remove(leader);
		// Returns null when no option text matched, though removal from the list was still
		// attempted.
		return (option == null) ? null : leader;
	}

	public void RemoveLeaders()
	{
		Dropdown dropLeader = transform.GetComponent<Dropdown>();
		// Keeps option 0 and drops the rest, so the placeholder must already exist.
		dropLeader.options.RemoveRange(1, dropLeader.options.Count - 1);
		dropLeader.value = 0;
		leaders.Clear();
	}

	public Dropdown.OptionData SearchOption(Dropdown dropLeader, Player player)
	{
		foreach (Dropdown.OptionData option in dropLeader.options) 
		{
			if (option.text == player.NameFull) 
			{
				return option;
			}
		}
		return null;
	}

	public void OnValueChanged()
	{
		TrainingSceneScript.Instance.SetLeaderData(PlaceId);

		// チュートリアルの監督設定か
		var manager = GetSelectedLeader();

		// Only in tutorial phase 3 does choosing the game's manager advance the tutorial.
		if (manager != null && GameData.IsTutorialWaiting && GameData.TutorialPhase == 3)
		{
			if (manager.Id == GameData.GetManager().Id)
			{
				GameData.TutorialPhase++;
				GameData.IsTutorialWaiting = false;
			}
            else
            {
				// 違う人選んだら
				TrainingSceneScript.Instance.ShowTutorialLeaderMessage();
			}
		}
	}

}
