/*
 * Provides the shared behaviour of a UI panel: each time the object is enabled it gathers its
 * buttons and input fields, hooks each button's click to InterfaceScript.instance.OnButton, makes
 * them interactive, then either plays or skips the intro coroutine, and disabling it removes those
 * click hooks again. Subclasses supply InitializeSpecific, Sequence and SkipSequence, while the
 * sequence flags decide whether the intro plays. Keyboard focus can be stepped with Tab through a
 * list built by GetAllSelectableObjects, and a finished drag across the panel is reported as a
 * button name built from the drag direction.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class PanelScript : MonoBehaviour, IPointerDownHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// When true, the intro plays only until sequenceRanOnce is set; later enables go straight to
    /// SkipSequence.
    /// </summary>
    public bool sequenceRunOnce = false;
    /// <summary>
    /// Lets Update end the intro early while Submit is held.
    /// </summary>
    public bool sequenceSkippable = false;
    public bool sequenceInProgress = false;
    /// <summary>
    /// Set by SkipSequence, so it becomes true whether the intro finished or was cut short.
    /// </summary>
    public bool sequenceRanOnce = false;
    /// <summary>
    /// Forces OnEnable to call SkipSequence instead of playing the intro, whatever the run-once
    /// flags say.
    /// </summary>
    public bool sequenceSkip;
    protected Button[] buttons;
    protected InputField[] inputFields;
    /// <summary>
    /// Recreated empty by each Initialize, so GetAllSelectableObjects must refill it after every
    /// enable before tab navigation.
    /// </summary>
    protected List<GameObject> selectableObjects;

    /// <summary>
    /// Initialize runs before the intro decision so Sequence and SkipSequence can use what
    /// InitializeSpecific found; the flag is reset because a coroutine stops when its object is
    /// deactivated and may leave it true.
    /// </summary>
    protected virtual void OnEnable()
    {
        Debug.Log("[" + GetType().Name + "] OnEnable().");
        Initialize();
        sequenceInProgress = false;
        // Example: with sequenceRunOnce and sequenceRanOnce both true the intro is skipped; if
        // either is false it plays unless sequenceSkip is set.
        if(sequenceRanOnce == false || sequenceRunOnce == false)
        {
            if(sequenceSkip == false)
            {
                StartSequence();
            }
            else
            {
                SkipSequence();
            }
        }
        else
        {
            SkipSequence();
        }
    }

    protected virtual void OnDisable()
    {
        Debug.Log("[" + GetType().Name + "] OnDisable().");
        ShutDown();
    }

    protected virtual void Awake()
    {

    }

    protected virtual void Start()
    {

    }

    protected virtual void Update()
    {
        // Unlike the subclass overrides, the coroutine is not stopped here, so Sequence still
        // reaches its own SkipSequence call after its wait.
        if(sequenceInProgress == true && sequenceSkippable == true && Input.GetButton("Submit"))
        {
            SkipSequence();
        }
    }

    public virtual void Initialize()
    {
        // Passing true also collects buttons on children that are currently inactive;
        // InitializeSpecific runs last so it sees the filled arrays.
        buttons = transform.GetComponentsInChildren<Button>(true);
        SetButtons();
        // EnableButtons runs before inputFields is refreshed below, so on the first enable its
        // input-field part is skipped and on later enables it uses the array from the previous
        // Initialize.
        EnableButtons();
        inputFields = transform.GetComponentsInChildren<InputField>(true);
        selectableObjects = new List<GameObject>();
        InitializeSpecific();
    }

    protected virtual void InitializeSpecific()
    {

    }

    public virtual void ShutDown()
    {
        // Only the click triggers are removed; interactable state and the arrays are left as they
        // are.
        ClearButtons();
    }

    protected virtual void ShutDownSpecific()
    {

    }

    public virtual void StartSequence()
    {
        Debug.Log("[" + GetType().Name + "] StartSequence().");
        sequenceInProgress = true;
        // Started by name so that StopCoroutine("Sequence") in subclasses can stop it;
        // sequenceInProgress is set first so Update can react from the next frame.
        StartCoroutine("Sequence");
    }

    protected virtual IEnumerator Sequence()
    {
        Debug.Log("[" + GetType().Name + "] Sequence().");

        // Default intro waits briefly, then finishes through SkipSequence, which subclasses
        // override to reveal their content.
        yield return new WaitForSeconds(0.01667F);
        SkipSequence();
    }

    public virtual void SkipSequence()
    {
        Debug.Log("[" + GetType().Name + "] SkipSequence().");

        sequenceInProgress = false;
        sequenceRanOnce = true;
    }

    public virtual void SetButtons()
    {
        Debug.Log("[" + GetType().Name + "] SetButtons().");
        if (buttons == null)
        {
            return;
        }
        // A button that already has an EventTrigger keeps it; the buttons after it are still wired.
        foreach (Button bt in buttons)
        {
            // Held in a loop-local variable so each lambda captures its own button.
            GameObject buttonGo = bt.gameObject;
            EventTrigger trigger = bt.gameObject.GetComponent<EventTrigger>();
            if (trigger == null)
            {
                trigger = bt.gameObject.AddComponent<EventTrigger>();
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerClick;
                trigger.triggers.Add(entry);
                entry.callback.AddListener((eventData) => { InterfaceScript.instance.OnButton(buttonGo); });
            }
            else
            {
                continue;
            }
        }
    }

    public virtual void SetButton(GameObject go)
    {
        // A GameObject that already has an EventTrigger is left untouched, even if that trigger
        // has no PointerClick entry.
        EventTrigger trigger = go.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = go.AddComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerClick;
            trigger.triggers.Add(entry);
            entry.callback.AddListener((eventData) => { InterfaceScript.instance.OnButton(go); });
        }
    }

    public virtual void ClearButtons()
    {
        if (buttons == null)
        {
            return;
        }
        foreach (Button bt in buttons)
        {
            EventTrigger trigger = bt.gameObject.GetComponent<EventTrigger>();
            if (trigger != null)
            {
                // Destroy takes effect at the end of the frame, so until then GetComponent still
                // finds the trigger and SetButtons or SetButton skip that button.
                Destroy(trigger);
            }
        }
    }

    public virtual void ClearButton(GameObject go)
    {
        EventTrigger trigger = go.GetComponent<EventTrigger>();
        if (trigger != null)
        {
            Destroy(trigger);
        }
    }

    public virtual void EnableButtons()
    {
        if (buttons == null)
        {
            return;
        }
        foreach (Button bt in buttons)
        {
            // Raycasts on the button's own Image and Text are switched together with interactable,
            // so a disabled button also stops catching pointer events.
            bt.interactable = true;
            GameObject go = bt.gameObject;
            Image img = go.GetComponent<Image>();
            if (img != null)
            {
                img.raycastTarget = true;
            }
            Text text = go.GetComponent<Text>();
            if (text != null)
            {
                text.raycastTarget = true;
            }
        }
        if (inputFields == null)
        {
            return;
        }
        foreach (InputField inputField in inputFields)
        {
            inputField.interactable = true;
            // Each input field needs a direct child named Text carrying a Text component;
            // otherwise Find or GetComponent yields null and the colour assignment throws.
            Text fieldText = inputField.transform.Find("Text").GetComponent<Text>();
            fieldText.color = Color.white;
        }
    }

    public virtual void EnableButton(GameObject go)
    {
        // Works on any GameObject: each component is changed only if present, and the input-field
        // part runs only when an InputField sits on the same object.
        Button bt = go.GetComponent<Button>();
        if (bt != null)
        {
            bt.interactable = true;
        }
        Image img = go.GetComponent<Image>();
        if (img != null)
        {
            img.raycastTarget = true;
        }
        Text text = go.GetComponent<Text>();
        if (text != null)
        {
            text.raycastTarget = true;
        }
        InputField inputField = go.GetComponent<InputField>();
        if (inputField == null)
        {
            return;
        }
        inputField.interactable = true;
        Text fieldText = inputField.transform.Find("Text").GetComponent<Text>();
        fieldText.color = Color.white;
    }

    public virtual void DisableButtons()
    {
        if (buttons == null)
        {
            return;
        }
        foreach (Button bt in buttons)
        {
            // Mirrors EnableButtons, switching interactivity and raycasts off and greying
            // input-field text.
            bt.interactable = false;
            GameObject go = bt.gameObject;
            Image img = go.GetComponent<Image>();
            if (img != null)
            {
                img.raycastTarget = false;
            }
            Text text = go.GetComponent<Text>();
            if (text != null)
            {
                text.raycastTarget = false;
            }
        }
        if (inputFields == null)
        {
            return;
        }
        foreach (InputField inputField in inputFields)
        {
            inputField.interactable = false;
            Text fieldText = inputField.transform.Find("Text").GetComponent<Text>();
            fieldText.color = Color.grey;
        }
    }

    public virtual void DisableButton(GameObject go)
    {
        Button bt = go.GetComponent<Button>();
        if (bt != null)
        {
            bt.interactable = false;
        }
        Image img = go.GetComponent<Image>();
        if (img != null)
        {
            img.raycastTarget = false;
        }
        Text text = go.GetComponent<Text>();
        if (text != null)
        {
            text.raycastTarget = false;
        }
        InputField inputField = go.GetComponent<InputField>();
        if (inputField == null)
        {
            return;
        }
        inputField.interactable = false;
        Text fieldText = inputField.transform.Find("Text").GetComponent<Text>();
        fieldText.color = Color.grey;
    }

    public virtual void ButtonOn(GameObject go)
    {
        // Pairs the click trigger with the interactive state so one object can be toggled without
        // touching the others.
        SetButton(go);
        EnableButton(go);
    }

    public virtual void ButtonOff(GameObject go)
    {
        ClearButton(go);
        DisableButton(go);
    }

    public virtual void GetAllSelectableObjects()
    {
        // Input fields are listed before buttons, each group in GetComponentsInChildren order, so
        // Tab visits every interactable input field first; both arrays and the list are read
        // without null checks, so Initialize must have run.
        selectableObjects.Clear();
        foreach (InputField inputField in inputFields)
        {
            if (inputField.IsInteractable() == true)
            {
                selectableObjects.Add(inputField.gameObject);
            }
        }
        foreach (Button button in buttons)
        {
            if (button.IsInteractable() == true)
            {
                selectableObjects.Add(button.gameObject);
            }
        }
    }

    public virtual void CheckTabNavigation()
    {
        GameObject selectedObject = InterfaceScript.instance.eventSystem.currentSelectedGameObject;
        // IndexOf gives -1 when the selection is not in the list, and both Tab and Shift+Tab then
        // select entry 0. Example with three entries at index 2: Tab gives Min(2, 3) = 2, so the
        // selection stays put. The list needs at least one entry, or the indexing throws.
        int currentIndex = selectableObjects.IndexOf(selectedObject);
        if (Input.GetKey(KeyCode.LeftShift) == false && Input.GetKeyUp(KeyCode.Tab))
        {
            // Without shift held, move down the list, stopping at the last entry.
            currentIndex = Mathf.Min(selectableObjects.Count - 1, currentIndex + 1);
            InterfaceScript.instance.eventSystem.SetSelectedGameObject(selectableObjects[currentIndex]);
        }
        if (Input.GetKey(KeyCode.LeftShift) == true && Input.GetKeyUp(KeyCode.Tab))
        {
            // Hold down shift key to go backwards up the list, stopping at the first entry.
            currentIndex = Mathf.Max(0, currentIndex - 1);
            InterfaceScript.instance.eventSystem.SetSelectedGameObject(selectableObjects[currentIndex]);
        }
        // Fires on key release and hands InterfaceScript the selected object's name rather than
        // the object itself.
        if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.Space))
        {
            if (InterfaceScript.instance.eventSystem.currentSelectedGameObject != null)
            {
                InterfaceScript.instance.OnButton(InterfaceScript.instance.eventSystem.currentSelectedGameObject.name);
            }
        }
    }

    public virtual void CheckNew()
    {
        Debug.Log("[" + GetType().Name + "] CheckNew() called.");
    }

    public virtual void OnButton(GameObject aButtonObject)
    {
        // Reduces the object to its name so overrides need only handle the string overload.
        OnButton(aButtonObject.name);
    }

    public virtual void OnButton(string aButtonName)
    {
        Debug.Log("[" + GetType().Name + "] OnButton(). Button was " + aButtonName);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Only the press and release positions count, not the path between. Example: a panel named
        // MenuPanel dragged mostly leftward reports MenuPanelDragLeftButton.
        Vector3 dragVectorDirection = (eventData.position - eventData.pressPosition).normalized;

        InterfaceScript.instance.OnButton(gameObject.name + "Drag" + GetDragDirection(dragVectorDirection).ToString() + "Button");
    }

    /// <summary>
    /// Implementing IDragHandler, even with an empty body, lets the event system choose this object
    /// as the drag target so OnEndDrag is called.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
    }

    private DraggedDirection GetDragDirection(Vector3 dragVector)
    {
        float positiveX = Mathf.Abs(dragVector.x);
        float positiveY = Mathf.Abs(dragVector.y);
        DraggedDirection draggedDir;
        // The larger absolute component decides the axis; a tie, including a zero vector from a
        // release at the press point, falls to the vertical branch and yields Down.
        if (positiveX > positiveY)
        {
            draggedDir = (dragVector.x > 0) ? DraggedDirection.Right : DraggedDirection.Left;
        }
        else
        {
            draggedDir = (dragVector.y > 0) ? DraggedDirection.Up : DraggedDirection.Down;
        }
        return draggedDir;
    }

    private enum DraggedDirection { Up, Down, Right, Left, None }
}
