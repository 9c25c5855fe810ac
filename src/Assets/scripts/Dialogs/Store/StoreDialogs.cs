/*
 * Runs the store's modal flows. `open` picks one of three coroutines from the entry it is given,
 * and each coroutine wraps its child dialog between `startControlFlow` and `endControlFlow`. Each
 * frame the coroutine polls the public triggers until one of them ends the flow. Child dialogs and
 * the background tap turn those triggers on; the coroutine then closes its dialog, and
 * `endControlFlow` reads `next` and `back` to decide what the window manager shows afterwards.
 * `initialize` must run before `open`, because it fetches the runtime singletons and the collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoreDialogs : MonoBehaviour, IDialogEntries
{
    public StoreDialog storeDialog;
    public SoulStoneShopDialog soulStoneShopDialog;
    public SoulStoneExchangeDialog soulStoneExchangeDialog;
    public StorePromotionRewardInfoDialog storePromotionRewardInfoDialog;

    public Collider2D collider2D { get; private set; }
    private WindowManager windowManager;
    private PvEcaveScene pveCaveScene;
    private CameraControl cameraCtrl;

    /// <summary>
    /// Set by `startControlFlow` and cleared by `endControlFlow`; while it is true, `open` returns
    /// without starting anything.
    /// </summary>
    private bool flowControlInAction = false;

    /// <summary>
    /// Signals polled by the flow coroutines; `next` and `back` are read again after the loop by
    /// `endControlFlow`, to choose between reopening, going back and clearing the window stack.
    /// </summary>
    public CoroutineUtility.Trigger next = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger back = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger exit = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger cashStore = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger tokenStore = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger upperLimitStore = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger showPromotionReward = new CoroutineUtility.Trigger();

    /// <summary>
    /// Expected as the first argument to `open`; each value maps to one flow coroutine.
    /// </summary>
    public enum StoreDialogEntry
    {
        shop,
        cashStore,
        tokenStore,
    }

    public void initialize()
    {
        windowManager = WindowManager.getRuntime();
        pveCaveScene = PvEcaveScene.getRuntime();
        cameraCtrl = CameraControl.getRuntime();
        UIEventListener.setToFullScreen(GetComponent<BoxCollider2D>());
        collider2D = GetComponent<Collider2D>();
        // The collider starts disabled, and a tap or press end on this object turns `exit` on, so
        // a background tap only ends a flow while `startControlFlow` has enabled the collider.
        collider2D.enabled = false;
        UIEventListener closeEventListener = GetComponent<UIEventListener>();
        closeEventListener.OnTapDelegateList += exit.turnOn;
        closeEventListener.OnPressEndDelegateList += exit.turnOn;
        storeDialog.initialize();
        soulStoneShopDialog.initialize();
        soulStoneExchangeDialog.initialize();
        storePromotionRewardInfoDialog.initialize();
    }

    public void open(params object[] param)
    {
        // A second `open` while a flow is running is ignored, not queued.
        if (flowControlInAction)
        {
            return;
        }
        // With no parameter, or a value outside the three cases, nothing opens.
        if (param != null && param.Length > 0)
        {
            switch ((StoreDialogEntry)param[0])
            {
                case StoreDialogEntry.shop:
                    StartCoroutine(storeDialogFlowControl());
                    break;
                case StoreDialogEntry.cashStore:
                    StartCoroutine(cashStoreDialogFlowControl());
                    break;
                case StoreDialogEntry.tokenStore:
                    StartCoroutine(tokenStoreDialogFlowControl());
                    break;
            }
        }
    }

    /// <summary>
    /// Clears the shared `next`, `back` and `exit` triggers so values left by an earlier flow
    /// cannot end this one at once. It then enables the background collider, shows the camera
    /// filter at -5 and hides whichever navigation bar the scene uses: the PvE cave's when that
    /// runtime exists, otherwise the window manager's.
    /// </summary>
    private void startControlFlow()
    {
        next.reset();
        back.reset();
        exit.reset();
        flowControlInAction = true;
        collider2D.enabled = true;
        cameraCtrl.showFilter(-5.0f);
        if (pveCaveScene != null)
        {
            pveCaveScene.pveNaviBar.hide();
        }
        else
        {
            windowManager.naviBars.hide();
        }
    }

    /// <summary>
    /// Undoes `startControlFlow`, then routes on the triggers. `next` opens the dialog most
    /// recently added to the window manager; `back` pops the current dialog and opens the one below
    /// it; anything else clears the whole stack. `next` is checked first, so it wins if both are
    /// on.
    /// </summary>
    private void endControlFlow()
    {
        flowControlInAction = false;
        collider2D.enabled = false;
        cameraCtrl.hideFilter();
        if (pveCaveScene != null)
        {
            pveCaveScene.pveNaviBar.show();
        }
        else
        {
            windowManager.naviBars.show();
        }
        if (next.isOn())
        {
            windowManager.openLastDialog();
        }
        else if (back.isOn())
        {
            windowManager.popLastDialog();
            windowManager.openLastDialog();
        }
        else
        {
            windowManager.clearStack();
        }
    }

    /// <summary>
    /// Main shop flow; it resets the store triggers itself, since only this flow checks
    /// `tokenStore` and `showPromotionReward`.
    /// </summary>
    private IEnumerator storeDialogFlowControl()
    {
        cashStore.reset();
        tokenStore.reset();
        showPromotionReward.reset();
        startControlFlow();
        storeDialog.open(windowManager.animationTrigger.isOn());
        // Checks run in a fixed order each frame. If several triggers are on, the cash store beats
        // the token store, the reward info, `back` and `exit`, in that order.
        while (true)
        {
            if (cashStore.isOn())
            {
                // Pushing the `storeDialogs` entry with the target page and then turning `next` on
                // makes `endControlFlow` reopen this object on that page through the window
                // manager.
                windowManager.Add("storeDialogs", StoreDialogEntry.cashStore);
                next.turnOn();
                break;
            }
            if (tokenStore.isOn())
            {
                windowManager.Add("storeDialogs", StoreDialogEntry.tokenStore);
                next.turnOn();
                break;
            }
            if (showPromotionReward.isOn())
            {
                StoreEventStaticInfoObject storeEventStaticInfoObject = storeDialog.storeEventStaticInfoObject;
                int rewardID = storeDialog.rewardID;
                // The filter moves to -6 while the reward info dialog is up and returns to -5 when
                // its coroutine finishes. The store stays open, and polling resumes after one more
                // frame.
                cameraCtrl.showFilter(-6.0f);
                yield return StartCoroutine(storePromotionRewardInfoDialog.open(storeEventStaticInfoObject, rewardID, false));
                cameraCtrl.showFilter(-5.0f);
                yield return null;
                continue;
            }
            if (back.isOn())
            {
                back.turnOn();
                break;
            }
            if (exit.isOn())
            {
                break;
            }
            yield return null;
        }
        // The child dialog is closed before `endControlFlow`, so it is gone before the window
        // manager opens the next dialog.
        storeDialog.close();
        endControlFlow();
    }

    /// <summary>
    /// Cash store flow: only `back` or `exit` end it, and it never pushes a new entry.
    /// </summary>
    private IEnumerator cashStoreDialogFlowControl()
    {
        startControlFlow();
        soulStoneShopDialog.open(windowManager.animationTrigger.isOn());
        while (true)
        {
            if (back.isOn())
            {
                back.turnOn();
                break;
            }
            if (exit.isOn())
            {
                break;
            }
            yield return null;
        }
        soulStoneShopDialog.close();
        endControlFlow();
    }

    /// <summary>
    /// Token store flow: besides `back` and `exit`, the cash store trigger leaves it by pushing the
    /// cash store entry, as in the shop flow.
    /// </summary>
    private IEnumerator tokenStoreDialogFlowControl()
    {
        startControlFlow();
        soulStoneExchangeDialog.open(windowManager.animationTrigger.isOn());
        while (true)
        {
            if (cashStore.isOn())
            {
                windowManager.Add("storeDialogs", StoreDialogEntry.cashStore);
                next.turnOn();
                break;
            }
            if (back.isOn())
            {
                back.turnOn();
                break;
            }
            if (exit.isOn())
            {
                break;
            }
            yield return null;
        }
        soulStoneExchangeDialog.close();
        endControlFlow();
    }
}
