/*
 * One row in the skill description list. SetData fills the name and description, sizes the
 * skill-type sprite, and lines up the title, sub-title and name from left to right. It also copies
 * the parent's layer and starts with the weakness icon hidden. Each frame the icon, while active,
 * copies the shared battle counter icon scale. Taps pass the stored skill to the callback from the
 * owning window.
 */
using System;
using UnityEngine;



/// <summary>
/// スキル説明ウィンドウのセル
/// </summary>
public class DRSkillsDescriptionWindowCell : MonoBehaviour
{
    [SerializeField] UILabel _skillName;
    [SerializeField] UILabel _description;
    [SerializeField] UISprite _mainTitle;
    [SerializeField] UISprite _subTitle;
    [SerializeField] UIButton _actionBtn;
    [SerializeField] UIDragScrollView _dragScrollView;

    [SerializeField] UISprite _counterIcon;
    DRData.DRDataActiveSkillPlayer _skill;
    Action<DRData.DRDataActiveSkillPlayer> _callback;


    public void Update()
    {
        UpdateTween();
    }

    void UpdateTween()
    {
        if (DRGlobalCalculateManager.Inst == null)
        {
            return;
        }

        // 弱点アイコンの場合、DRGlobalCalculateManagerから値を持ってきて、拡大表示させる。
        if (_counterIcon != null
         && _counterIcon.gameObject.activeSelf == true)
        {
            // The scale comes from the shared manager, so every visible weakness icon pulses in
            // step.
            _counterIcon.transform.localScale = DRGlobalCalculateManager.Inst.RefBattleCounterIconScale.value;
        }
    }

    public void SetData(DRData.DRDataActiveSkillPlayer skill, bool isSelectable, Action<DRData.DRDataActiveSkillPlayer> callback, UIScrollView scrollView)
    {
        // Hooks the drag area to the window's scroll view so dragging over a cell scrolls the
        // list.
        _dragScrollView.scrollView = scrollView;

        _skill = skill;

        // Unmet conditions grey out the button background and disable its collider, while it stays
        // visible when isSelectable.
        _actionBtn.gameObject.SetActive(isSelectable);
        if (skill.MeetsConditions == false)
        {
            // 条件を満たしていないスキルはセルを押せないようにする
            GameObject background = _actionBtn.gameObject.transform.Find("Background").gameObject;
            _actionBtn.GetComponent<BoxCollider2D>().enabled = false;
            background.GetComponent<UISprite>().color = Color.gray;
        }

        _skillName.text = skill.Name;
        // Literal backslash-n sequences in the description become real line breaks.
        _description.text = skill.Description.Replace("\\n", "\n");

        string skillTypeSpriteName = DRCommonUIUtility.GetUnitActiveSkillTypeSpriteName(skill);
        // The sub-title takes the atlas sprite's native size before MakePixelPerfect.
        UISpriteData spriteData = _subTitle.atlas.GetSprite(skillTypeSpriteName);
        _subTitle.spriteName = skillTypeSpriteName;
        _subTitle.width = spriteData.width;
        _subTitle.height = spriteData.height;
        _subTitle.MakePixelPerfect();

        Vector3 subLoc = _subTitle.transform.localPosition;
        // The sub-title starts 4 units past the main title's width, and the name 8 units past the
        // sub-title, so a wider sprite pushes the name right.
        subLoc.x = _mainTitle.transform.localPosition.x + _mainTitle.width + 4;
        _subTitle.transform.localPosition = subLoc;

        Vector3 nameLoc = _skillName.transform.localPosition;
        nameLoc.x = _subTitle.transform.localPosition.x + _subTitle.width + 8;
        _skillName.transform.localPosition = nameLoc;

        _callback = callback;

        // The cell must already be parented, since ChangeLayer reads the parent's layer.
        ChangeLayer();
        SetCounterIconActive(false);
    }

    /// <summary>
    /// 弱点アイコンの切り替え 
    /// </summary>
    /// <param name="active">切り替えような変数</param>
    public void SetCounterIconActive(bool active)
    {
        // UpdateTween only scales the icon while it is active.
        _counterIcon.gameObject.SetActive(active);
    }


    /// <summary>
    /// 親のレイヤーから配下のオブジェクトのレイヤーを変更
    /// </summary>
    void ChangeLayer()
    {
        int layer = this.gameObject.transform.parent.gameObject.layer;
        this.gameObject.SetLayerRecursively(layer);
    }

    public void OnTapActionButton()
    {
        if (_callback != null)
        {
            _callback(_skill);
        }
    }
}
