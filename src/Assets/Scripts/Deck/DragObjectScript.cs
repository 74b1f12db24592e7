/*
 * Lets a UI object be dragged between order, position, bench and reserve fields and restacks the
 * fields afterwards. When a drag begins, it records the field category from the parent's
 * components, remembers the old parent and position, and moves the object under Canvas/Panel with
 * raycast blocking off so drop targets beneath the pointer receive the drop. A drop handler such
 * as DropFieldScript then sets parentTransform, and OnEndDrag moves the object there, or back when
 * parentTransform still equals the old parent. When a "ChkSelectAll" toggle is on, the remaining
 * siblings follow the pointer in a column.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI; 
using UnityEngine.EventSystems;

public class DragObjectScript : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerDownHandler
{ 

    public enum FieldCategory {
        Order,
        Position,
        Bench,
        Reserve,
    }

    /// <summary>
    /// The parent the object lands in when dropped. It is set to the old parent on begin drag and
    /// overwritten by a drop field's OnDrop.
    /// </summary>
    public Transform parentTransform;
    private Transform preParent;
    public Transform PreParent {
        get { return this.preParent; }
        set { this.preParent = value; }
    }
    private DragObjectScript.FieldCategory preParentFieldCategory;
    public DragObjectScript.FieldCategory PreParentFieldCategory {
        get { return this.preParentFieldCategory; }
        set { this.preParentFieldCategory = value; }
    }
    private Vector2 prePosision;
    /// <summary>
    /// Its category is set opposite to this object's, Position against Order, when this object
    /// lands in an order or position field, so it must be assigned for those drops.
    /// </summary>
    private GameObject pairDragObj;
    public GameObject PairDragObj {
        get { return this.pairDragObj; }
        set { this.pairDragObj = value; }
    }
    protected Player player;
    public Player Player {
        get { return this.player; }
        set { this.player = value; }
    }

    /// <summary>
    /// Siblings moved along in a select-all drag; it is empty for a single drag and cleared after
    /// each drop.
    /// </summary>
    private List<Transform> simulDraggingTransforms;
    public List<Transform> SimulDraggingTransforms {
        get { return this.simulDraggingTransforms; }
        set { this.simulDraggingTransforms = value; }
    }

    /// <summary>
    /// Defaults that remain until ShowPlayer reads the real Canvas size.
    /// </summary>
    private float canvasWidth = 1000.0f;
    private float canvasHeight = 500.0f;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }

    public virtual void OnPointerDown(PointerEventData data){
        this.ShowPlayer(data);
    }

    private void ShowPlayer(PointerEventData data){
        var canvas = GameObject.Find("Canvas");
        
        if(canvas == null) return;
        // Without an assigned player nothing is measured.
        if(this.player == null) return;
        this.canvasWidth = canvas.GetComponent<RectTransform>().rect.width;
        this.canvasHeight = canvas.GetComponent<RectTransform>().rect.height;
        
        SetPlayerDialogPosition();
    }

    // begin drag
    public virtual void OnBeginDrag(PointerEventData data)
    {
        // The checks run in this order, and a parent with none of the three field components
        // counts as Reserve.
        if(this.transform.parent.GetComponent<Arrange.OrderField>() != null)
            this.preParentFieldCategory = DragObjectScript.FieldCategory.Order;
        else if(this.transform.parent.GetComponent<Arrange.DropFieldPositionScript>() != null)
            this.preParentFieldCategory = DragObjectScript.FieldCategory.Position;
        else if(this.transform.parent.GetComponent<Arrange.DropFieldBenchArrange>() != null)
            this.preParentFieldCategory = DragObjectScript.FieldCategory.Bench;
        else
            this.preParentFieldCategory = DragObjectScript.FieldCategory.Reserve;
            
        bool IsAllSelected = false;
        // Looks for the toggle on the great-great-grandparent of this object.
        if(this.transform.parent.parent.parent.parent.Find("ChkSelectAll") != null){
            if(this.transform.parent.parent.parent.parent.Find("ChkSelectAll").GetComponent<Toggle>().isOn){
                IsAllSelected = true;
            }
        }

        this.prePosision = this.transform.position;
        this.preParent = this.transform.parent;

        GameObject canvas = GameObject.Find ("Canvas");
        // With raycasts off, this object no longer hides the drop field under the pointer.
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        parentTransform = this.transform.parent;
        // Already moved off preParent here, so BeginDragAll does not pick this object up again.
        transform.SetParent(canvas.transform.Find("Panel"));
        transform.position = data.position;
        ShowPlayer(data);

        if(IsAllSelected){
            this.BeginDragAll(data,canvas);
        }else{
            this.simulDraggingTransforms = new List<Transform>();
        }

    }

    public virtual void BeginDragAll(PointerEventData data,GameObject canvas){
        this.simulDraggingTransforms = new List<Transform>();
        // The count is taken first and index 0 is read each pass, because SetParent removes that
        // child and shifts the next one to the front.
        int childCount = this.preParent.childCount;
        for(var i = 0;i<childCount;i++){
            this.simulDraggingTransforms.Add(this.preParent.GetChild(0));
            // Stacks the followers 20 units apart under the pointer: i=0 sits 20 below, i=2 sits
            // 60 below.
            this.preParent.GetChild(0).position = data.position + new Vector2(0.0f,(float)(-((i+1)*20)));
            this.preParent.GetChild(0).SetParent(canvas.transform.Find("Panel"));
        }
    }

    public void SetPlayerDialogPosition(){
    }
    

    // Drag
    public virtual void OnDrag(PointerEventData data)
    {
        transform.position = data.position;
        this.SetPlayerDialogPosition();
        this.DragAll(data);
    }

    public virtual void DragAll(PointerEventData data){
        for(var i = 0;i<this.simulDraggingTransforms.Count;i++){
            this.simulDraggingTransforms[i].position = data.position + new Vector2(0.0f,(float)(-((i+1)*20)));
        }
    }
 

    // End Drag
    public virtual void OnEndDrag(PointerEventData data)
    {
        // Subclasses override IsMaxChild to refuse a drop, and returning here skips all the
        // re-parenting below.
        if(this.IsMaxChild()){
            return;
        }

        transform.SetParent(parentTransform);
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        if(this.transform.parent.GetComponent<Arrange.OrderField>() != null){
            this.preParentFieldCategory = DragObjectScript.FieldCategory.Order;
            this.pairDragObj.GetComponent<DragObjectScript>().PreParentFieldCategory = DragObjectScript.FieldCategory.Position;
        }
        else if(this.transform.parent.GetComponent<Arrange.DropFieldPositionScript>() != null){
            this.preParentFieldCategory = DragObjectScript.FieldCategory.Position;
            this.pairDragObj.GetComponent<DragObjectScript>().PreParentFieldCategory = DragObjectScript.FieldCategory.Order;
        }
        else if(this.transform.parent.GetComponent<Arrange.DropFieldBenchArrange>() != null)
            this.preParentFieldCategory = DragObjectScript.FieldCategory.Bench;
        else
            this.preParentFieldCategory = DragObjectScript.FieldCategory.Reserve;
            

        // The parent is unchanged when no drop field took the object, so it goes back to its
        // recorded spot.
        if(this.parentTransform == preParent){
            transform.position = this.prePosision; 
            this.ResetSimulDragObjects();
        }
        else{
            // This object is now the last child, so childCount 4 gives y -120, matching the
            // -30*(i+1) spacing used by Arrange for index 3.
            this.gameObject.transform.localPosition = new Vector3(this.transform.GetComponent<RectTransform>().rect.width / 1.5f , (float)(-this.parentTransform.childCount * 30) , 0);
            // Restacks the field that was left so the gap closes.
            this.Arrange();
            this.EndDragAll();
        }
    }

    private void ResetSimulDragObjects(){
        foreach(Transform t in this.simulDraggingTransforms){
            // Here transform.parent is preParent again, so the group returns to its starting
            // field.
            t.SetParent(this.transform.parent);
        }
        this.EndDragAll();
    }

    private void EndDragAll(){
        // Only a group drag restacks the new parent; a single object was already placed by
        // OnEndDrag.
        if(this.simulDraggingTransforms.Count>0){
            for(var i=0;i<this.transform.parent.childCount;i++){
                this.transform.parent.GetChild(i).transform.localPosition = new Vector3(this.transform.GetComponent<RectTransform>().rect.width / 1.5f , (float)(-i * 30 - 30) , 0);
            }
        }
        this.simulDraggingTransforms.Clear();
    }

    public virtual void Arrange(){
        for(int i = 0; i < this.preParent.childCount; i++)
        {
            // The x position is two thirds of this object's width, e.g. 150 wide gives 100; rows
            // go down 30 units each, starting at -30.
            this.preParent.GetChild(i).transform.localPosition = new Vector3(this.transform.GetComponent<RectTransform>().rect.width / 1.5f , (float)(-i * 30 - 30) , 0);
        }
    }

    public virtual bool IsMaxChild(){
        return false;
    }
}
