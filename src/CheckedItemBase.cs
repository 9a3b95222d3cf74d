/// <summary>
/// List item that tracks a checked flag: setting Checked stores the value, shows or hides checkObj
/// if one is assigned, then calls the overridable afterCheck hook.
/// </summary>
public class CheckedItemBase<T> : ListItemBase<T>
{
    public UnityEngine.GameObject checkObj;
    private bool isChecked = false;

    public bool Checked
    {
        get { return isChecked; }
        set
        {
            isChecked = value;
            if(checkObj != null)
            {
                checkObj.SetActive(isChecked);
            }
            afterCheck(value);
        }
    }

    protected virtual void afterCheck(bool isChecked)
    {
        
    }
}
