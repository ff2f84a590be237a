/*
 * Modal message-box state with OK and Cancel buttons. The text, box style and int parameter are
 * filled in through the setters, and handlers subscribe to the click events, before the state
 * begins, because begin copies the fields into the UI. A button click fires the matching handler
 * and then pops this state; the close button pops it directly. suspend and resume detach and
 * reattach the button listeners, and end clears all four events.
 */
using UnityEngine;
using GameFramework;

public class OKCancelBoxState : EOA4ScenesState 
{
    public delegate void OKCancelCallBack();
    public delegate void OKCancelCallBack_Int(int val);

    string      massage = string.Empty;
    string      okText = string.Empty;
    string      cancelText = string.Empty;
    BoxStyle    BoxType;
    string      errorString;

    /// <summary>
    /// Passed to the _Int handlers when a button is clicked.
    /// </summary>
    int intPare;

    OKCancelCallBack        suspendedOK;
    OKCancelCallBack_Int    suspendedOK_Int;

    /// <summary>
    /// Set in begin; suspend, resume and end reach the buttons through it, so they need begin to
    /// have run first.
    /// </summary>
    UIOKCancelBox   okcancelBox;

	public OKCancelBoxState(string name, string sceneName, GameApplication gameApplication):base(name, sceneName, gameApplication)
	{
		
	}

    public event OKCancelCallBack   ClickButtonOK;
    public event OKCancelCallBack   ClickButtonCancel;

    public event OKCancelCallBack_Int ClickButtonOK_Int;
    public event OKCancelCallBack_Int ClickButtonCancel_Int;

    public override void begin ()
	{
		Debug.Log ("OKCancelBoxState begin");
		
		base.begin();
		
		okcancelBox	= gameApplication.guiManager.AddGUI<UIOKCancelBox>(typeof(UIOKCancelBox).Name);
		
		gameApplication.guiManager.Initialize();

        AddCallBack();
        okcancelBox.LabelButtonCancel.text = cancelText;
        okcancelBox.LabelMessage.text = massage;
        okcancelBox.LabelButtonOK.text = okText;

        // Styles other than OK and OK_OR_CANCEL leave the active state of both buttons untouched.
        if (BoxType == BoxStyle.OK)
        {
            okcancelBox.ButtonOK.gameObject.SetActive(true);
            okcancelBox.ButtonCancel.gameObject.SetActive(false);
        }
        else if (BoxType == BoxStyle.OK_OR_CANCEL)
        {
            okcancelBox.ButtonOK.gameObject.SetActive(true);
            okcancelBox.ButtonCancel.gameObject.SetActive(true);
        }


        okcancelBox.Show();
	}
	
	public override void end ()
	{
        gameApplication.guiManager.DeleteGUI(typeof(UIOKCancelBox).Name);


        Debug.Log("OKCancelBoxState End");
        // The events are cleared on end, so handlers never carry over to the next time the box is
        // shown; setup has to be repeated for each use.
        ClickButtonOK = null;
        ClickButtonOK_Int = null;
        ClickButtonCancel = null;
        ClickButtonCancel_Int = null;

        UIEventListener.Get(okcancelBox.ButtonOK.gameObject).onClick -= ClickButtonOKCallBack;
        UIEventListener.Get(okcancelBox.ButtonCancel.gameObject).onClick -= ClickButtonCancelCallBack;

        okcancelBox.onCloseButtonClick -= gameApplication.PopState;
    }

    public override void suspend()
    {
        // Only the OK handlers are stashed and cleared; the cancel events stay subscribed across a
        // suspend.
        suspendedOK = ClickButtonOK;
        suspendedOK_Int = ClickButtonOK_Int;
        ClickButtonOK = null;
        ClickButtonOK_Int = null;

        UIEventListener.Get(okcancelBox.ButtonOK.gameObject).onClick -= ClickButtonOKCallBack;
        UIEventListener.Get(okcancelBox.ButtonCancel.gameObject).onClick -= ClickButtonCancelCallBack;

        okcancelBox.onCloseButtonClick -= gameApplication.PopState;
    }

    public override void resume ()
	{
        ClickButtonOK = suspendedOK;
        ClickButtonOK_Int = suspendedOK_Int;
        UIEventListener.Get(okcancelBox.ButtonOK.gameObject).onClick += ClickButtonOKCallBack;
        UIEventListener.Get(okcancelBox.ButtonCancel.gameObject).onClick += ClickButtonCancelCallBack;

        okcancelBox.onCloseButtonClick += gameApplication.PopState;
    }

    public override void update()
    {
        base.update();
    }

    void AddCallBack()
    {
        Debug.Log("AddCallBack ");
        UIEventListener.Get(okcancelBox.ButtonOK.gameObject).onClick += ClickButtonOKCallBack;
        UIEventListener.Get(okcancelBox.ButtonCancel.gameObject).onClick += ClickButtonCancelCallBack;

        okcancelBox.onCloseButtonClick += gameApplication.PopState;
    }

    void RemoveCallBack()
    {
        Debug.Log("AddCallBack ");
    }

    public void SetDisplayMsg(string msg)
    {
        massage = msg;
    }

    public void SetButtonOK(string msg)
    {
        okText = msg;
    }

    public void SetButtonCancel(string msg)
    {
        cancelText = msg;
    }

    public void SetBoxType(BoxStyle type)
    {
        BoxType = type;
    }

    public void SetUIValue()
    { 

    }

    public void SetIntPara(int val)
    {
        intPare = val;
    }

    public void ClickButtonOKCallBack(GameObject go)
    {
        Debug.Log("ClickButtonOKCallBack ");
        // OK handlers run only for an OK_OR_CANCEL box; a plain OK box just closes. The
        // parameterless event wins, so the _Int event runs only when ClickButtonOK has no
        // subscribers.
        if (BoxType == BoxStyle.OK_OR_CANCEL)
        {
                if (ClickButtonOK != null)
                {
                    ClickButtonOK();
                }
                else
                {
                    if (ClickButtonOK_Int != null)
                        ClickButtonOK_Int(intPare);
                }

        }
        gameApplication.PopState();
    }

    public void ClickButtonCancelCallBack(GameObject go)
    {
        Debug.Log("ClickButtonCancelCallBack ");
        // Cancel fires for any style, with the same parameterless-first rule; the state is popped
        // whether or not a handler exists.
        if (ClickButtonCancel != null)
        {
            ClickButtonCancel();
        }
        else
        {
            if (ClickButtonCancel_Int != null)
                ClickButtonCancel_Int(intPare);
        }
        gameApplication.PopState();
    }

    /// <summary>
    /// Same reset as the one in end, callable while the box is still up.
    /// </summary>
    public void ClearCallBack()
    {
        ClickButtonOK = null;
        ClickButtonCancel = null;
        ClickButtonOK_Int = null;
        ClickButtonCancel_Int = null;
    }
}
