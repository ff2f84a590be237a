/*
 * Shows loot totals and short "+N" popups. SetMoney and SetCard always write the total but only
 * show the panel for a positive amount. OnceMoney and OnceCard add to a running popup value while
 * the panel is active, and each call restarts a two-second timer. When the timer ends, the popup
 * is hidden, its sum is reset and its transform is restored.
 */
using UnityEngine;
using System.Collections;

// NGUI GUI
public class UILootDrop : NGUIChildGUI {
	
	private const string GUI_SMARTOBJECT_NAME = "UILootDrop";
	
	public UILabel LabelMoney;
	public UILabel LabelCard;

    public UILabel LabelPerMoney;
    public UILabel LabelPerCard;

    private int PerMoney = 0;
    private int PerCard = 0;
    private Coroutine OnceMoneyRoutine;
    private Coroutine OnceCardRoutine;

    private UILootDrop() : base(GUI_SMARTOBJECT_NAME) { }
	
	public void SetMoney( int Money )
	{
 		if( Money > 0 )
        {
            Show();
        }
		LabelMoney.text = Money.ToString();
	}

	public void SetCard( int Card )
	{
		if (Card > 0 )
        {
            Show();
        }
		LabelCard.text = Card.ToString();
	}

    public void OnceMoney(int Money)
    {
        // Amounts arriving while the panel is inactive are dropped, since Unity cannot start
        // coroutines on an inactive object.
        if (this.gameObject.activeInHierarchy)
        {
            // For example, OnceMoney(10) then OnceMoney(5) within two seconds shows "+15" and
            // restarts the timer.
            PerMoney += Money;
            this.LabelPerMoney.text = "+" + PerMoney.ToString();
            // Stopping the old timer keeps an earlier call from hiding the popup and zeroing the
            // sum early.
            if (null != OnceMoneyRoutine) StopCoroutine(OnceMoneyRoutine);
            OnceMoneyRoutine = StartCoroutine(DeleteOnceMoney(this.LabelPerMoney.gameObject));
        }
    }

    public void OnceCard(int Card)
    {
        if (this.gameObject.activeInHierarchy)
        {
            PerCard += Card;
            this.LabelPerCard.text = "+" + PerCard.ToString();
            if (null != OnceCardRoutine) StopCoroutine(OnceCardRoutine);
            OnceCardRoutine = StartCoroutine(DeleteOnceCard(this.LabelPerCard.gameObject));
        }
    }
    private IEnumerator DeleteOnceMoney(GameObject Go)
    {
        Go.SetActive(true);
        yield return new WaitForSeconds(2.0f);
        Go.SetActive(false);
        // The zeroed sum makes the next popup start counting fresh.
        PerMoney = 0;
        Go.transform.localPosition = Vector3.zero;
        Go.transform.localScale = Vector3.one;
    }

    private IEnumerator DeleteOnceCard(GameObject Go)
    {
        Go.SetActive(true);
        yield return new WaitForSeconds(2.0f);
        Go.SetActive(false);
        PerCard = 0;
        Go.transform.localPosition = Vector3.zero;
        Go.transform.localScale = Vector3.one;
    }   
	
    public override void Hide()
    {
        base.Hide();
        // Both popup labels are hidden along with the panel.
        LabelPerMoney.gameObject.SetActive(false);
        LabelPerCard.gameObject.SetActive(false);
    }
}
