/*
 * A Unity dialog pane that steps through a list of messages and shows a speaker name, a portrait
 * and a face expression for each one, all looked up by the same index. Callers fill Messages,
 * assign speakers through Messengers or SetMessengers (which builds the per-index name, image-type
 * and face arrays), optionally adjust faces, then call ShowMessage, ShowMessageQuestion or
 * ShowSelectMessage. Each of these activates the pane, plays the sound effect under the current
 * config and renders the current index. Next and Back, from buttons or the keyboard, move
 * messageIndex; past either end the pane hides and runs the end or back callback, or opens a modal
 * question box in DialogChoice mode. Child objects are found by name under "Panel", so the
 * hierarchy names are part of what the code needs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PaneEventMessageScript : MonoBehaviour
{
	[SerializeField]
	private AudioSource audioSe;

	private AudioClip buttonSoundClip;

	/// <summary>
	/// Holds one entry per message, not one per distinct speaker, so a speaker who talks twice
	/// appears twice.
	/// </summary>
	private Person[] messengers;

	private string[] messangerName;

	private string[] messages;

	/// <summary>
	/// Current position in messages and in the name, image-type and face arrays; none of the Show
	/// methods reset it, so callers set MessageIndex before showing a new sequence.
	/// </summary>
	private int messageIndex;

	/// <summary>
	/// When non-empty, OnToggleChanged replaces the message text with the entry matching the
	/// checked toggle; ShowMessage and ShowMessageQuestion clear it, ShowSelectMessage leaves it.
	/// </summary>
	private string[] optionExplains;

	private UnityAction messageEndEvent;

	private UnityAction messageBackEvent;

	private PaneEventMessageScript.Mode mode;

	/// <summary>
	/// Label colour for unchecked option toggles; the next field is the colour for the checked one.
	/// </summary>
	private readonly Color TOGGLE_TEXT_COLOR_NORMAL = new Color(0.572549045f, 0.674509823f, 0.533333361f);

	private readonly Color TOGGLE_TEXT_COLOR_SELECT = new Color(0.0470588245f, 0.05490196f, 0.04313726f);

	/// <summary>
	/// OnToggleChanged pairs toggles[i] with optionExplains[i], so this array's order must match
	/// the option order.
	/// </summary>
	[SerializeField]
	private Toggle[] toggles;

	/// <summary>
	/// SetRayBlock turns this image's raycastTarget on or off, deciding whether it catches pointer
	/// clicks behind the pane.
	/// </summary>
	[SerializeField]
	private Image rayBlockImage;

	/// <summary>
	/// The question fields are read only when Next is pressed on the last message in DialogChoice
	/// mode.
	/// </summary>
	private string questionTitle;

	private string questionText;

	private string questionMode;

	private UnityAction questionCallback1;

	private UnityAction questionCallback2;

	[SerializeField]
	private Button nextButton;

	[SerializeField]
	private Image imageFaceDefault;

	[SerializeField]
	private GameObject maskFace;

	[SerializeField]
	private Image imageFaceOutline;

	[SerializeField]
	private Image imageFaceEyebrow;

	[SerializeField]
	private Image imageFaceEye;

	[SerializeField]
	private Image imageFaceNose;

	[SerializeField]
	private Image imageFaceMouth;

	[SerializeField]
	private Image imageFaceSkin;

	[SerializeField]
	private Image supportManagerImage;

	[SerializeField]
	private Image supportManagerFaceImageStandard;

	[SerializeField]
	private Image supportManagerFaceImageBad;

	[SerializeField]
	private Image supportManagerFaceImageGrad;

	/// <summary>
	/// Last support manager passed to SetSupportManager, compared against to skip reloading the
	/// same sprites.
	/// </summary>
	private SupportManager cachedSupportManager;

	private PaneEventMessageScript.ImageType[] imageTypes;

	private PaneEventMessageScript.FaceType[] faceTypes;

	/// <summary>
	/// Gates OnBtnNext only; OnBtnBack and OnCloseButtonClicked ignore it.
	/// </summary>
	private bool isNextButtonEnable = true;

	public string[] Messages
	{
		get
		{
			return this.messages;
		}
		set
		{
			this.messages = value;
		}
	}

	public UnityAction MessageEndEvent
	{
		get
		{
			return this.messageEndEvent;
		}
		set
		{
			this.messageEndEvent = value;
		}
	}

	public UnityAction MessageBackEvent
	{
		get
		{
			return this.messageBackEvent;
		}
		set
		{
			this.messageBackEvent = value;
		}
	}

	public int MessageIndex
	{
		get
		{
			return this.messageIndex;
		}
		set
		{
			this.messageIndex = value;
		}
	}

	public string[] MessangerName
	{
		get
		{
			return this.messangerName;
		}
		set
		{
			this.messangerName = value;
		}
	}

	public string[] OptionExplains
	{
		get
		{
			return this.optionExplains;
		}
		set
		{
			this.optionExplains = value;
		}
	}

	/// <summary>
	/// Assigning goes through SetSupportManager without forcing, so sprites load only when a
	/// different non-null support is given.
	/// </summary>
	public SupportManager CachedSupportManager
	{
		get
		{
			return this.cachedSupportManager;
		}
		set
		{
			this.SetSupportManager(value, false);
		}
	}

	public PaneEventMessageScript.ImageType[] ImageTypes
	{
		get
		{
			return this.imageTypes;
		}
		set
		{
			this.imageTypes = value;
		}
	}

	/// <summary>
	/// Assigning rebuilds the name, image-type and face arrays and resets every face to Standard.
	/// </summary>
	public Person[] Messengers
	{
		get
		{
			return this.messengers;
		}
		set
		{
			this.SetMessengers(value);
		}
	}

	/// <summary>
	/// Unity only calls Update while the pane is active, so these shortcuts work only while it is
	/// shown: Right arrow or Return advances, Left arrow goes back.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.Return))
		{
			this.OnBtnNext();
		}
		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			this.OnBtnBack();
		}
	}

	/// <summary>
	/// Mutes when either the master or the sound switch is off; the volume is scaled from a 0–100
	/// setting, e.g. 50 gives 50 / 100 * 1.28 = 0.64.
	/// </summary>
	private void SetSoundConfig()
	{
		if (!ConfigData.Instance.MasterOn || !ConfigData.Instance.SoundOn)
		{
			this.audioSe.mute = true;
		}
		else
		{
			this.audioSe.mute = false;
		}
		this.audioSe.volume = ConfigData.Instance.SoundVolume / 100f * 1.28f;
	}

	/// <summary>
	/// Persons of type Player get the Player portrait, SupportManager the Support portrait and
	/// anything else None; a null array throws in the foreach. Call SetFaceType afterwards, since
	/// this overwrites all faces.
	/// </summary>
	public void SetMessengers(Person[] persons)
	{
		this.messengers = persons;
		List<string> nameList = new List<string>();
		List<PaneEventMessageScript.ImageType> imageTypeList = new List<PaneEventMessageScript.ImageType>();
		List<PaneEventMessageScript.FaceType> faceTypeList = new List<PaneEventMessageScript.FaceType>();
		foreach (Person person in persons)
		{
			nameList.Add(person.NameFull);
			if (person is Player)
			{
				imageTypeList.Add(PaneEventMessageScript.ImageType.Player);
			}
			else if (person is SupportManager)
			{
				imageTypeList.Add(PaneEventMessageScript.ImageType.Support);
			}
			else
			{
				imageTypeList.Add(PaneEventMessageScript.ImageType.None);
			}
			faceTypeList.Add(PaneEventMessageScript.FaceType.Standard);
		}
		this.messangerName = nameList.ToArray();
		this.imageTypes = imageTypeList.ToArray();
		this.faceTypes = faceTypeList.ToArray();
	}

	/// <summary>
	/// An index at or beyond the face array's length is ignored without error.
	/// </summary>
	public void SetFaceType(PaneEventMessageScript.FaceType faceType, int index = 0)
	{
		if (this.faceTypes.Length > index)
		{
			this.faceTypes[index] = faceType;
		}
	}

	/// <summary>
	/// Loads four sprites named from support.Image with suffixes 0 to 3: the body, then the
	/// standard, bad and Grad faces. isForced reloads even for the same support, and the cache is
	/// updated even when nothing is loaded.
	/// </summary>
	public void SetSupportManager(SupportManager support, bool isForced = false)
	{
		if (isForced || (support != null && support != this.cachedSupportManager))
		{
			this.supportManagerImage.sprite = Resources.Load<Sprite>("Images/Support/" + support.Image + "0");
			this.supportManagerFaceImageStandard.sprite = Resources.Load<Sprite>("Images/Support/" + support.Image + "1");
			this.supportManagerFaceImageBad.sprite = Resources.Load<Sprite>("Images/Support/" + support.Image + "2");
			this.supportManagerFaceImageGrad.sprite = Resources.Load<Sprite>("Images/Support/" + support.Image + "3");
		}
		this.cachedSupportManager = support;
	}

	/// <summary>
	/// Writes the text and the two name labels for messageIndex and hides the option toggles, so
	/// ShowSelectMessage must show them again after calling this. If imageTypes is null or shorter
	/// than the index, the portraits keep their last state.
	/// </summary>
	private void DspMessageAndButton()
	{
		base.transform.Find("Panel").Find("Panel").Find("TxtMessage").GetComponent<Text>().text = this.messages[this.messageIndex];
		base.transform.Find("Panel").Find("NameUpper").GetComponent<Text>().text = this.messangerName[this.messageIndex];
		base.transform.Find("Panel").Find("NameMask").Find("NameBottom").GetComponent<Text>().text = this.messangerName[this.messageIndex];
		base.transform.Find("Panel").Find("PaneToggle").gameObject.SetActive(false);
		if (this.imageTypes != null && this.messageIndex < this.imageTypes.Length)
		{
			switch (this.imageTypes[this.messageIndex])
			{
			case PaneEventMessageScript.ImageType.Support:
				this.imageFaceDefault.gameObject.SetActive(false);
				this.maskFace.gameObject.SetActive(false);
				this.supportManagerImage.gameObject.SetActive(true);
				// Bad and Grad each show their own face; Standard or any other value shows the
				// standard face.
				if (this.faceTypes[this.messageIndex] == PaneEventMessageScript.FaceType.Bad)
				{
					this.supportManagerFaceImageStandard.gameObject.SetActive(false);
					this.supportManagerFaceImageBad.gameObject.SetActive(true);
					this.supportManagerFaceImageGrad.gameObject.SetActive(false);
				}
				else if (this.faceTypes[this.messageIndex] == PaneEventMessageScript.FaceType.Grad)
				{
					this.supportManagerFaceImageStandard.gameObject.SetActive(false);
					this.supportManagerFaceImageBad.gameObject.SetActive(false);
					this.supportManagerFaceImageGrad.gameObject.SetActive(true);
				}
				else
				{
					this.supportManagerFaceImageStandard.gameObject.SetActive(true);
					this.supportManagerFaceImageBad.gameObject.SetActive(false);
					this.supportManagerFaceImageGrad.gameObject.SetActive(false);
				}
				break;
			// ShowPlayerFace decides whether the player face mask is shown.
			case PaneEventMessageScript.ImageType.Player:
				this.ShowPlayerFace();
				this.imageFaceDefault.gameObject.SetActive(false);
				this.supportManagerImage.gameObject.SetActive(false);
				this.supportManagerFaceImageStandard.gameObject.SetActive(false);
				this.supportManagerFaceImageBad.gameObject.SetActive(false);
				this.supportManagerFaceImageGrad.gameObject.SetActive(false);
				break;
			// Covers None and Manager: the default image is shown and every other portrait is
			// hidden.
			default:
				this.imageFaceDefault.gameObject.SetActive(true);
				this.maskFace.gameObject.SetActive(false);
				this.supportManagerImage.gameObject.SetActive(false);
				this.supportManagerFaceImageStandard.gameObject.SetActive(false);
				this.supportManagerFaceImageBad.gameObject.SetActive(false);
				this.supportManagerFaceImageGrad.gameObject.SetActive(false);
				break;
			}
		}
		this.SetButtonActive();
	}

	/// <summary>
	/// Each face-part image is moved left 220 units per pattern number, shifting which part of it
	/// falls inside the mask; eye and outline start at 1540, the rest at 990. For example eye
	/// pattern 2 gives x = 1540 - 440 = 1100.
	/// </summary>
	private void ShowPlayerFace()
	{
		if (this.messengers.Length > this.messageIndex && this.messengers[this.messageIndex] is Player)
		{
			Player player = this.messengers[this.messageIndex] as Player;
			this.imageFaceEye.transform.GetComponent<RectTransform>().localPosition = new Vector3((float)(1540 - 220 * player.FacePatternEye), 0f, 0f);
			this.imageFaceEyebrow.transform.GetComponent<RectTransform>().localPosition = new Vector3((float)(990 - 220 * player.FacePatternEyebrow), 0f, 0f);
			this.imageFaceMouth.transform.GetComponent<RectTransform>().localPosition = new Vector3((float)(990 - 220 * player.FacePatternMouth), 0f, 0f);
			this.imageFaceNose.transform.GetComponent<RectTransform>().localPosition = new Vector3((float)(990 - 220 * player.FacePatternNose), 0f, 0f);
			this.imageFaceOutline.transform.GetComponent<RectTransform>().localPosition = new Vector3((float)(1540 - 220 * player.FacePatternOutline), 0f, 0f);
			this.imageFaceSkin.transform.GetComponent<RectTransform>().localPosition = new Vector3((float)(990 - 220 * player.FacePatternSkin), 0f, 0f);
			this.maskFace.gameObject.SetActive(true);
		}
		else
		{
			this.maskFace.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Only this Show method sets the ray block; the other two leave it as it was.
	/// </summary>
	public void ShowMessage(bool modal = true)
	{
		base.gameObject.SetActive(true);
		this.SetSoundConfig();
		this.audioSe.Play();
		this.DspMessageAndButton();
		this.mode = PaneEventMessageScript.Mode.Message;
		this.optionExplains = null;
		this.SetRayBlock(modal);
	}

	/// <summary>
	/// The question is not shown here: the messages play first, and the stored title, text, mode
	/// and callbacks are passed to the modal box when Next is pressed on the last message.
	/// </summary>
	public void ShowMessageQuestion(string title, string text, string questionMode, UnityAction callback1, UnityAction callback2 = null)
	{
		base.gameObject.SetActive(true);
		this.SetSoundConfig();
		this.audioSe.Play();
		this.DspMessageAndButton();
		this.mode = PaneEventMessageScript.Mode.DialogChoice;
		this.optionExplains = null;
		this.questionTitle = title;
		this.questionText = text;
		this.questionMode = questionMode;
		this.questionCallback1 = callback1;
		this.questionCallback2 = callback2;
	}

	/// <summary>
	/// Toggles 2 to 5 are hidden first, then option i labels and shows the child named Toggle plus
	/// i. Toggle0 is checked so the default answer is 0. At the end Option mode hides the pane and
	/// runs the end event like Message mode, so the caller reads GetSelectedOption there.
	/// </summary>
	public void ShowSelectMessage(params string[] options)
	{
		base.gameObject.SetActive(true);
		this.SetSoundConfig();
		this.audioSe.Play();
		this.DspMessageAndButton();
		base.transform.Find("Panel").Find("PaneToggle").gameObject.SetActive(true);
		base.transform.Find("Panel").Find("PaneToggle").Find("Toggle2").gameObject.SetActive(false);
		base.transform.Find("Panel").Find("PaneToggle").Find("Toggle3").gameObject.SetActive(false);
		base.transform.Find("Panel").Find("PaneToggle").Find("Toggle4").gameObject.SetActive(false);
		base.transform.Find("Panel").Find("PaneToggle").Find("Toggle5").gameObject.SetActive(false);
		for (int i = 0; i < options.Length; i++)
		{
			base.transform.Find("Panel").Find("PaneToggle").Find("Toggle" + i).transform.Find("Label").GetComponent<Text>().text = options[i];
			base.transform.Find("Panel").Find("PaneToggle").Find("Toggle" + i).gameObject.SetActive(true);
		}
		base.transform.Find("Panel").Find("PaneToggle").Find("Toggle0").GetComponent<Toggle>().isOn = true;
		this.mode = PaneEventMessageScript.Mode.Option;
	}

	/// <summary>
	/// Checks Toggle0 to Toggle5 in order and returns the first one that is on, or -1 if none is.
	/// </summary>
	public int GetSelectedOption()
	{
		if (base.transform.Find("Panel").Find("PaneToggle").Find("Toggle0").GetComponent<Toggle>().isOn)
		{
			return 0;
		}
		if (base.transform.Find("Panel").Find("PaneToggle").Find("Toggle1").GetComponent<Toggle>().isOn)
		{
			return 1;
		}
		if (base.transform.Find("Panel").Find("PaneToggle").Find("Toggle2").GetComponent<Toggle>().isOn)
		{
			return 2;
		}
		if (base.transform.Find("Panel").Find("PaneToggle").Find("Toggle3").GetComponent<Toggle>().isOn)
		{
			return 3;
		}
		if (base.transform.Find("Panel").Find("PaneToggle").Find("Toggle4").GetComponent<Toggle>().isOn)
		{
			return 4;
		}
		if (base.transform.Find("Panel").Find("PaneToggle").Find("Toggle5").GetComponent<Toggle>().isOn)
		{
			return 5;
		}
		return -1;
	}

	/// <summary>
	/// Recolours every toggle label; with explanations set, the checked toggle's explanation
	/// replaces the message text.
	/// </summary>
	public void OnToggleChanged()
	{
		for (int i = 0; i < this.toggles.Length; i++)
		{
			Toggle toggle = this.toggles[i];
			Text componentInChildren = toggle.GetComponentInChildren<Text>();
			if (toggle.isOn)
			{
				if (this.optionExplains != null && this.optionExplains.Length > 0)
				{
					base.transform.Find("Panel").Find("Panel").Find("TxtMessage").GetComponent<Text>().text = this.optionExplains[i];
				}
				componentInChildren.color = this.TOGGLE_TEXT_COLOR_SELECT;
			}
			else
			{
				componentInChildren.color = this.TOGGLE_TEXT_COLOR_NORMAL;
			}
		}
	}

	/// <summary>
	/// Unmutes the effect source whatever the config says, until the next Show reapplies it. At
	/// index 0 the pane hides and the back event runs only when one is set; otherwise nothing
	/// happens.
	/// </summary>
	public void OnBtnBack()
	{
		this.audioSe.mute = false;
		if (this.messageIndex == 0)
		{
			if (this.messageBackEvent != null)
			{
				base.gameObject.SetActive(false);
				this.messageBackEvent();
			}
		}
		else
		{
			this.messageIndex--;
			this.DspMessageAndButton();
		}
	}

	/// <summary>
	/// The &gt;= check treats the last message, or any index past it, as the end of the sequence.
	/// </summary>
	public void OnBtnNext()
	{
		if (!this.isNextButtonEnable)
		{
			return;
		}
		if (this.messageIndex >= this.messages.Length - 1)
		{
			if (this.mode != PaneEventMessageScript.Mode.DialogChoice)
			{
				base.gameObject.SetActive(false);
				if (this.messageEndEvent != null)
				{
					this.messageEndEvent();
				}
				return;
			}
			else
			{
				// The pane stays open and the index is unchanged, so pressing Next again reopens
				// the box; each callback is passed twice, in swapped order.
				ModalPanel.Instance().MessageBox(null, this.questionTitle, this.questionText, this.questionCallback1, this.questionCallback2, this.questionCallback2, this.questionCallback1, false, this.questionMode, true, false);
				return;
			}
		}
		else
		{
			this.messageIndex++;
			this.DspMessageAndButton();
		}
	}

	private void SetButtonActive()
	{
	}

	/// <summary>
	/// Hides the pane without running the end or back event.
	/// </summary>
	public void OnCloseButtonClicked()
	{
		base.gameObject.SetActive(false);
	}

	public void SetRayBlock(bool isBlock)
	{
		this.rayBlockImage.raycastTarget = isBlock;
	}

	public void SetEnableNextButton(bool isEnable)
	{
		this.isNextButtonEnable = isEnable;
	}

	/// <summary>
	/// DialogChoice changes only what Next does on the last message; Message and Option behave the
	/// same there.
	/// </summary>
	public enum Mode
	{
		Message,
		DialogChoice,
		Option
	}

	/// <summary>
	/// SetMessengers never assigns Manager, and DspMessageAndButton draws it like None.
	/// </summary>
	public enum ImageType
	{
		None,
		Manager,
		Support,
		Player
	}

	public enum FaceType
	{
		Standard,
		Bad,
		Grad
	}
}
