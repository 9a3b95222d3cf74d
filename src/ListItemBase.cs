/*
 * Base component for scroll-list entries. It stores a value and redraws through DoBindValue
 * whenever Value is set or Refresh is called. ListBase wires onDetailClick and onBtnClick and
 * consults CanClickDetail and CanClickBtn before raising its callbacks.
 */
using UnityEngine;
using LocalUtils;

public class ListItemBase<T> : MonoBehaviour
{
    private T val;

    //这两个事件定义在子物体上，如果不需要交互，可以不定义
    public OnClickWrapper onDetailClick;

    public OnClickWrapper onBtnClick;
    public UILabel btnLabel;

    /**
     * 判断item单项是否能点击
     **/
    public virtual bool CanClickDetail() { return true; }

    /// <summary>
    /// Returning false from either check makes ListBase ignore the corresponding click.
    /// </summary>
    public virtual bool CanClickBtn() { return true; }

    /// <summary>
    /// Write-only. The value is a localization key, and its localized text goes into btnLabel.
    /// </summary>
    public string BtnTitle
    {
        set
        {
            var localization = Localization.instance;
            btnLabel.text = localization.Get(value);
        }
    }

    public T Value
    {
        get { return val; }
        set
        {
            val = value;
            DoBindValue(val);
        }
    }

    /// <summary>
    /// 仅仅只是更新一下当前Item上面的显示
    /// 针对属性改变【本身私有属性没有改变】
    /// </summary>
    public void Refresh()
    {
        DoBindValue(Value);
    }

    //子类重载来填充数据
    protected virtual void DoBindValue(T val)
    {
    }
}
