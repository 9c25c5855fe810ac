/*
 * Shows the left, totem, right and chat buttons that move the camera to the front gate, the totem
 * or the backdoor, or open the chat dialog. While shown, it also pops the latest chat message into
 * a small box. The box holds full opacity for 2.5 seconds and then fades out. hide resets and
 * disables the box.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class PositionNaviBar : MonoBehaviour
{
	private const float msgDisplayTime = 2.5f;
	
	private WindowManager windowManager;
	private ChatRoom chatRoom;
	private CameraControl cameraCtrl;
	private Transform totem;
	private Transform frontGate;
	private Transform backdoor;
	
    public UIScreenButton leftBtn;
    public UIScreenButton totemBtn;
    public UIScreenButton rightBtn;
    public UIScreenButton chatBtn;
    public SpriteRenderer msgbox;
    public TextMeshEx message;

    private bool isShowing;
    private float msgboxTimer;
    
    /// <summary>
    /// Matches opening and closing color tags, with or without a value, so that they are stripped
    /// from message previews.
    /// </summary>
    private Regex regex = new Regex("</*color[=#0-9a-fA-F]*>");
	
    public void initialize(TribalManager tribalManager) 
	{
		this.windowManager = WindowManager.getRuntime();
		this.cameraCtrl = tribalManager.cameraCtrl;
        this.chatRoom = DatabaseManager.getRuntime().chatRoom;
        this.totem = GameObject.Find("Totem(Clone)").transform;
        this.frontGate = GameObject.Find("Frontgate(Clone)").transform;
        this.backdoor = GameObject.Find("Backdoor(Clone)").transform;
        
		this.leftBtn.target = transform;
		this.leftBtn.methodName = "goLeft";
        this.totemBtn.target = transform;
        this.totemBtn.methodName = "goTotem";
        this.rightBtn.target = transform;
        this.rightBtn.methodName = "goRight";
        this.chatBtn.target = transform;
        this.chatBtn.methodName = "chat";
        
        // Starts the box fully reset but invisible, so the first message only needs its renderers
        // enabled.
        resetMsgbox(string.Empty);
        this.msgbox.enabled = false;
        this.message.renderer.enabled = false;
    }

	void Update ()
	{
        if (!isShowing)
        {
            return;
        }
        
        // Each frame the notification is on, the box is refilled and its timer restarts.
        if (chatRoom.messageNotification.isOn())
        {
            resetMsgbox(chatRoom.lastMessage);
            msgbox.enabled = true;
            message.renderer.enabled = true;
        }
        
        // After the timer runs out, the box alpha falls from 0.5 at 0.5 per second and the text
        // alpha from 1 at 1 per second, so both reach zero about one second later.
        if (msgboxTimer > 0)
        {
            msgboxTimer -= Time.deltaTime;
        }
        else if (msgbox.color.a > 0)
        {
            Color color = msgbox.color;
            color.a = Mathf.Clamp01(color.a - Time.deltaTime * 0.5f);
            msgbox.color = color;
            
            color = message.color;
            color.a = Mathf.Clamp01(color.a - Time.deltaTime);
            message.color = color;
        }
    }
        
    public void show() 
    {
        isShowing = true;
        
        leftBtn.show();
		totemBtn.show();
      	rightBtn.show();
       	chatBtn.show();
    }
	
    public void hide() 
    {
        isShowing = false;

        leftBtn.hide();
		totemBtn.hide();
        rightBtn.hide();
        chatBtn.hide();
        
        resetMsgbox(string.Empty);
        this.msgbox.enabled = false;
        this.message.renderer.enabled = false;
    }
    
    public void goLeft()
    {
        cameraCtrl.moveTo(frontGate.position + Vector3.left);
    }
    
    public void goTotem()
    {
        cameraCtrl.moveTo(totem.position + Vector3.right);
    }
    
    public void goRight()
    {
        cameraCtrl.moveTo(backdoor.position + Vector3.right);
    }
    
    public void chat()
    {
        windowManager.open("menuDialogs", new object[]{MenuDialogs.MenuDialogEntry.chat});
    }
    
    /// <summary>
    /// Strips color tags and cuts any text longer than 32 bytes down to 30 bytes plus " ...". It
    /// then restores the box to half-transparent black and the text to full alpha, and restarts the
    /// 2.5 second hold.
    /// </summary>
    private void resetMsgbox(string str = "")
    {        
        if (!string.IsNullOrEmpty(str))
        {
            str = regex.Replace(str, string.Empty);
    
            if (UIInputBox.getByteLength(str) > 32)
            {
                str = UIInputBox.trimToByte(str, 30) + " ...";
            }
        }
        
        msgbox.color = new Color(0, 0, 0, 0.5f);
        message.setText(str);
        Color color = message.color;
        color.a = 1;
        message.color = color;

        msgboxTimer = msgDisplayTime;
    }
}
