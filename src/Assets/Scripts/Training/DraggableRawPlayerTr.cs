/*
 * A player card on the training screen that can be selected and dragged, carrying every other
 * selected card along with it. Clicking or Ctrl-clicking sets a per-card isSelected flag; a drag
 * then gathers selected cards from all active instances and hides them. OnEndDrag shows them again
 * and ends their drag, and the dragged card then either stays where a drop field put it
 * (IsDropping) or returns to its bench slot. The card also shows a motivation icon, a heart icon
 * for the selected leader, and an HP bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using GameStatics;

namespace Training
{
	public class DraggableRawPlayerTr : AbstractRawPlayer, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerDownHandler, IPointerEnterHandler, IPointerUpHandler
	{
		//コスチュームをつけたRawPlayerよりも、それを同時に動かすRawPlayerはキャストのセグユニが見にくいので暫定調整
		private float POSITION_EG_POSITION_RELATIVE_RAWPLAYER { get { return 150.7f * Screen.width / 1920; } }

		/// <summary>
		/// The other selected cards moving with this one; filled in OnBeginDrag and cleared in
		/// OnEndDrag.
		/// </summary>
		private List<DraggableRawPlayerTr> simulRawPlayers = new List<DraggableRawPlayerTr>();

		private Player player;
		private GameObject panePlayer;

        private readonly Color COLOR_SELECTED = new Color(19 / 255f, 117 / 255f, 238 / 255f, 110f);

		[SerializeField]
		private RectTransform rectTransform;

        [SerializeField]
        private Image selectedImage;

        private bool isSelected = false;

        [SerializeField]
		private RawPlayerHpBar hpBar;
		[SerializeField]
		private Image IconHeart;
		[SerializeField]
		private Image IconMotivation;

		[SerializeField]
		private Sprite[] heartSprites;
		[SerializeField]
		private Sprite[] motivationsSprites;

		void Start()
		{
			// Fallback so later calls have a Player when the Player setter was never used.
			if (player == null)
			{
				player = new Player();
				Debug.Log("playerの初期化" + this.gameObject.name);
			}
		}

		public Player Player
		{
			get { return player; }
			set { 
				SetPlayer(value); 
			}
		}

		private void SetPlayer(Player value)
		{
			player = value;
			// Maps Motivation to one of five sprites: 73 → 365 / 100 → index 3, and 100 → 5 →
			// clamped to 4. motivationsSprites therefore needs at least five entries.
			int indexMotivation = Mathf.Clamp(((int)(player.Motivation * 5 / 100)), 0, 4);
			IconMotivation.sprite = motivationsSprites[indexMotivation];
		}

		public List<DraggableRawPlayerTr> SimulRawPlayers
		{
			get { return this.simulRawPlayers; }
			set { this.simulRawPlayers = value; }
		}

		public CanvasGroup CanvasGroup{
			get{ return this.canvasGroup; }
		}

        public void OnPointerDown(PointerEventData data)
        {
            // Ctrl-click toggles only this card, so several cards can be gathered before a drag.
            if (Input.GetButton("lCtrl") || Input.GetButton("rCtrl"))
            {
                this.SetSelected(!this.isSelected, true);
                return;
            }

            // A plain press on an unselected card makes it the only selected card and opens its
            // detail dialog. A press on an already selected card changes nothing here, so the
            // group stays intact for a drag.
            if(!this.isSelected)
            {
				DisSelectAllRawPlayers();
				this.SetSelected(!this.isSelected, true);

				ShowPlayer(data);
			}
		}

		private void ShowPlayer(PointerEventData data)
        {
			// Converts the screen x to the 1920 reference. On a 1280-wide screen, x = 700 gives
			// 1050 > 960, so a card on the right half passes isLeft = true.
			bool isLeft = rectTransform.position.x * 1920 / Screen.width > 960 ? true : false;
			PanePlayerDialogs panelPlayerDialogsTr = PanePlayerDialogs.Instance;
			panelPlayerDialogsTr.ShowDialog(player, isLeft, PanePlayerDialogMode.NONE, panelPlayerDialogsTr.GetCurrentSchool(), false);
		}

		public void OnPointerUp(PointerEventData data)
        {
			// Releasing without Ctrl keeps this card selected and clears the rest. Companions
			// hidden during a drag are inactive, so FindObjectsOfType skips them here.
			if(!Input.GetButton("lCtrl") && !Input.GetButton("rCtrl"))
            {
				if (this.isSelected)
				{
					this.DisSelectAllRawPlayers();
				}
			}
		}

		public void OnPointerEnter(PointerEventData data)
        {
            // Sweep selection: with Fire1 held, passing over a card selects it. It is skipped when
            // the press began on a card, because pointerDrag then holds that card.
            if (!Input.GetButton("Fire1")) return;
            
            GameObject dragObj = data.pointerDrag;
            if (dragObj != null && dragObj.GetComponent<DraggableRawPlayerTr>() != null)
            {
                return;
            }
            
            this.SetSelected(true, true);
        }

		public void OnBeginDrag(PointerEventData data)
		{
            // GetSelectedRawPlayers first deselects this card, so the list holds only the
            // companions. ToList takes a snapshot before the lazy query can see later selection
            // changes.
            simulRawPlayers = GetSelectedRawPlayers().ToList();

			InitBeginDrag(this);

			this.transform.position = data.position;

			foreach (DraggableRawPlayerTr raw in simulRawPlayers)
			{
				InitBeginDrag(raw);
				// Companions stay hidden for the whole drag and are re-shown in OnEndDrag or by
				// the drop field.
				raw.gameObject.SetActive(false);
			}
		}

		private void InitBeginDrag(DraggableRawPlayerTr raw)
		{
			raw.BeginDragFromSlot();

			// Reparents to the scene root so the card is no longer under its slot while it follows
			// the pointer.
			raw.transform.SetParent(TrainingSceneScript.Instance.transform);
		}

		public void OnDrag(PointerEventData data)
		{
			this.transform.position = data.position;

			PointerEventData tmpData = new PointerEventData(EventSystem.current);
			tmpData.position = new Vector2(data.position.x + POSITION_EG_POSITION_RELATIVE_RAWPLAYER, data.position.y);
		}

		public void OnEndDrag(PointerEventData data)
		{
			// Each companion runs the same end-drag path, so it either stays where a drop field
			// placed it or returns to its own slot.
			foreach (DraggableRawPlayerTr rawPlayer in simulRawPlayers)
			{
				rawPlayer.gameObject.SetActive(true);
				rawPlayer.SetSelected(false, true);
				rawPlayer.OnEndDrag(data);
			}
			simulRawPlayers.Clear();
			this.SetSelected(false, true);

			// A drop field sets IsDropping and reparents the card before end-drag arrives. The
			// flag is cleared here so the card is not pulled back.
			if (isDropping)
			{
				isDropping = false;
				return;
			}

			this.transform.SetParent(parentTransform);

			if (this.canvasGroup != null)
			{
				this.canvasGroup.blocksRaycasts = true;
			}

            this.InsertToBenchSlot();

			// Still under its previous parent means the drop landed nowhere new, so the card
			// returns to its recorded position.
			if (this.parentTransform == this.preParent)
			{
				Debug.Log("元の場所");
				this.transform.position = prePosision;
			}
		}

		public override void Init(Player player)
		{
			base.Init(player);
			this.canvasGroup.blocksRaycasts = true;
		}

		public void SetAlpha(float alpha)
		{
			this.canvasGroup.alpha = alpha;
		}

		public void SetVitality(int nowValue, int maxValue)
		{
			this.hpBar.SetRange(nowValue, maxValue);
		}

		public void SetLeadersMatch(Person leader)
		{
			if(leader == null)
			{
				IconHeart.color = Color.clear;
				return;
			}

			// A matching of ±2 or ±1 picks one of four heart sprites, and any other value hides
			// the icon. heartSprites needs at least four entries.
			int matching = GameCalculateUtil.GetLeadMatching(leader, player);
			switch (matching)
			{
				case 2:
					IconHeart.sprite = heartSprites[0];
					IconHeart.color = Color.white;
					break;
				case -2:
					IconHeart.sprite = heartSprites[1];
					IconHeart.color = Color.white;
					break;
				case 1:
					IconHeart.sprite = heartSprites[2];
					IconHeart.color = Color.white;
					break;
				case -1:
					IconHeart.sprite = heartSprites[3];
					IconHeart.color = Color.white;
					break;
				default:
					IconHeart.color = Color.clear;
					break;
			}
		}

		public void ResetMotivation()
		{
			// Same mapping as SetPlayer, for when Motivation changes while the card keeps its
			// Player.
			int indexMotivation = Mathf.Clamp(((int)(player.Motivation * 5 / 100)), 0, 4);
			IconMotivation.sprite = motivationsSprites[indexMotivation];
		}

        private IEnumerable<DraggableRawPlayerTr> GetSelectedRawPlayers()
        {
            // Clearing this card's own flag excludes it from the result. The highlight is then
            // painted again below if any other card is selected, so the dragged card still looks
            // selected.
            SetSelected(false, true);
            IEnumerable<DraggableRawPlayerTr> allRaws = FindObjectsOfType<DraggableRawPlayerTr>();
            IEnumerable<DraggableRawPlayerTr> selectedRaws = from raw in allRaws
                        where raw.GetSelected()
                        select raw;

            if (selectedRaws.Count() > 0)
            {
                selectedImage.color = COLOR_SELECTED;
            }

			return selectedRaws;
		}

        private void DisSelectAllRawPlayers()
        {
            IEnumerable<DraggableRawPlayerTr> allRaws = FindObjectsOfType<DraggableRawPlayerTr>();
            // Skips this card, so the caller's own selection state is left to the caller.
            foreach (DraggableRawPlayerTr raw in from raw in allRaws
                                                 where raw.GetSelected()
                                                    && raw != this
                                                 select raw)
            {
                raw.SetSelected(false, true);
            }
        }

        public void SetSelected(bool selected, bool isColorChange = true)
        {
			this.isSelected = selected;

			// With isColorChange false only the flag changes, and the highlight keeps its current
			// colour.
			if (!isColorChange) return;

			if(selected)
			{
				selectedImage.color = COLOR_SELECTED;
            }
            else
            {
                this.selectedImage.color = Color.clear;
            }
        }

        public bool GetSelected()
        {
            return isSelected;
        }
    }
}
