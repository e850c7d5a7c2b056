/*
 * Runs the pause options panel. When enabled, it restores each button group's highlight and both
 * slider values from DRPlayerPrefs, then hooks the slider change handlers. Each button handler
 * grays out the buttons not chosen, saves the choice and, for some options, pushes it into the
 * battle straight away. Two-choice options are stored as bool.TrueString when the first button is
 * chosen and bool.FalseString when the second is. The icon position is stored as the int value of
 * ChangeButtonType. The music filter is switched off while the panel is open and back on when it
 * closes.
 */
using UnityEngine;

public class DRBattlePauseMenuOptionManager : MonoBehaviour
    {
        /// <summary>
        /// Each value is saved under BGMSaveKey and applied as the music volume through
        /// SaveBGMData.
        /// </summary>
        public UISlider BGMSlider;
        /// <summary>
        /// Each value is saved under SESaveKey and applied as the sound effect volume through
        /// SaveSEData.
        /// </summary>
        public UISlider SESlider;

        public GameObject ElementEnableButtonObj;
        public GameObject ElementDisableButtonObj;

        public GameObject SkillGaugeType1ButtonObj;
        public GameObject SkillGaugeType2ButtonObj;

        public GameObject ShotTimerType1ButtonObj;
        public GameObject ShotTimerType2ButtonObj;

        public GameObject ChangeLeftButtonObj;
        public GameObject ChangeCenterButtonObj;
        public GameObject ChangeRightButtonObj;

        public GameObject IntroductionEnableButtonObj;
        public GameObject IntroductionDisableButtonObj;

        /// <summary>
        /// Shown and hidden with the element table option. DRElementFlow restores the same setting
        /// at scene start.
        /// </summary>
        public GameObject ElementFlowObj;

        public UILabel IntroductionCautionLabel;

        void OnEnable()
        {
			SysGame.Sound.SetMusicFilter(false);
            // The saved values are applied before the handlers are added, so restoring the slider
            // positions does not reach the save handlers through these delegates.
            InitializeOptionData();

            EventDelegate.Add(BGMSlider.onChange, SaveBGMData);
            EventDelegate.Add(SESlider.onChange, SaveSEData);

        }

        void OnDisable()
        {
                SysGame.Sound.SetMusicFilter(true);

            EventDelegate.Remove(BGMSlider.onChange, SaveBGMData);
            EventDelegate.Add(SESlider.onChange, SaveSEData);
        }

        /// <summary>
        /// In every handler, the chosen button is passed false, false and every other button in its
        /// group is passed true, true.
        /// </summary>
        public void OnElementTableEnableButtonClick()
        {
            DRCommonUIUtility.ChangeButtonGrayOut(false, false, ElementEnableButtonObj);
            DRCommonUIUtility.ChangeButtonGrayOut(true, true, ElementDisableButtonObj);

            ElementFlowObj.SetActive(true);

            // The element option is shown by toggling ElementFlowObj here, with no call into the
            // player manager.
            DRPlayerPrefs.SetString(DRCommonUIUtility.ElementSaveKey, bool.TrueString);
        }

        public void OnElementTableDisableButtonClick()
        {
            DRCommonUIUtility.ChangeButtonGrayOut(true, true, ElementEnableButtonObj);
            DRCommonUIUtility.ChangeButtonGrayOut(false, false, ElementDisableButtonObj);

            ElementFlowObj.SetActive(false);

            DRPlayerPrefs.SetString(DRCommonUIUtility.ElementSaveKey, bool.FalseString);
        }

        public void OnSkillGaugeType1ButtonClick()
        {
            DRCommonUIUtility.ChangeButtonGrayOut(false, false, SkillGaugeType1ButtonObj);
            DRCommonUIUtility.ChangeButtonGrayOut(true, true, SkillGaugeType2ButtonObj);

            // Type1 is saved as TrueString, so on the next open SettingOptionButton treats the
            // first button as chosen.
            DRPlayerPrefs.SetString(DRCommonUIUtility.SkillGaugeTypeSaveKey, bool.TrueString);

            // The gauge type is applied to the running battle immediately, as well as being saved.
            DRPlayerManager.Inst.OnChangeSkillGaugeOption(DRPlayerSkillGuage.GaugeType.Type1);
        }

        public void OnSkillGaugeType2ButtonClick()
        {
            DRCommonUIUtility.ChangeButtonGrayOut(true, true, SkillGaugeType1ButtonObj);
            DRCommonUIUtility.ChangeButtonGrayOut(false, false, SkillGaugeType2ButtonObj);

            DRPlayerPrefs.SetString(DRCommonUIUtility.SkillGaugeTypeSaveKey, bool.FalseString);

            DRPlayerManager.Inst.OnChangeSkillGaugeOption(DRPlayerSkillGuage.GaugeType.Type2);
        }

        public void OnShotTimerType1ButtonClick()
        {
            DRCommonUIUtility.ChangeButtonGrayOut(false, false, ShotTimerType1ButtonObj);
            DRCommonUIUtility.ChangeButtonGrayOut(true, true, ShotTimerType2ButtonObj);

            // The shot timer type is applied to the battle before it is saved, and, as with the
            // gauge, Type1 is stored as TrueString.
            DRPlayerManager.Inst.ChangeShotTimerActiveGauge(DRPlayerManager.ShotTimerType.Type1);
            DRPlayerPrefs.SetString(DRCommonUIUtility.ShotTimerTypeSaveKey, bool.TrueString);
        }

        public void OnShotTimerType2ButtonClick()
        {
            DRCommonUIUtility.ChangeButtonGrayOut(true, true, ShotTimerType1ButtonObj);
            DRCommonUIUtility.ChangeButtonGrayOut(false, false, ShotTimerType2ButtonObj);

            DRPlayerManager.Inst.ChangeShotTimerActiveGauge(DRPlayerManager.ShotTimerType.Type2);
            DRPlayerPrefs.SetString(DRCommonUIUtility.ShotTimerTypeSaveKey, bool.FalseString);
        }

        public void OnLeftChangeIconButtonClick()
        {
            DRCommonUIUtility.ChangeButtonGrayOut(false, false, ChangeLeftButtonObj);
            DRCommonUIUtility.ChangeButtonGrayOut(true, true, ChangeCenterButtonObj);
            DRCommonUIUtility.ChangeButtonGrayOut(true, true, ChangeRightButtonObj);

            // The icon position is stored as an int rather than a bool string, which is why it is
            // restored by the three-button overload.
            DRPlayerPrefs.SetInt(DRCommonUIUtility.ChangeIconTypeSaveKey, (int)DRConstant.ChangeButtonType.Left);

            DRPlayerManager playerManager = DRPlayerManager.Inst;
            // Without a command button controller, only the preference is saved and the battle UI
            // is left as it is.
            if (playerManager.RefCommandButtonCtrl != null)
            {
                playerManager.RefCommandButtonCtrl.OnChangeButtonOptionSetting(DRConstant.ChangeButtonType.Left);
            }

        }

        public void OnCenterChangeIconButtonClick()
        {
            DRCommonUIUtility.ChangeButtonGrayOut(true, true, ChangeLeftButtonObj);
            DRCommonUIUtility.ChangeButtonGrayOut(false, false, ChangeCenterButtonObj);
            DRCommonUIUtility.ChangeButtonGrayOut(true, true, ChangeRightButtonObj);

            DRPlayerPrefs.SetInt(DRCommonUIUtility.ChangeIconTypeSaveKey, (int)DRConstant.ChangeButtonType.Center);

            DRPlayerManager playerManager = DRPlayerManager.Inst;
            if (playerManager.RefCommandButtonCtrl != null)
            {
                playerManager.RefCommandButtonCtrl.OnChangeButtonOptionSetting(DRConstant.ChangeButtonType.Center);
            }
        }

        public void OnRightChangeIconButtonClick()
        {
            DRCommonUIUtility.ChangeButtonGrayOut(true, true, ChangeLeftButtonObj);
            DRCommonUIUtility.ChangeButtonGrayOut(true, true, ChangeCenterButtonObj);
            DRCommonUIUtility.ChangeButtonGrayOut(false, false, ChangeRightButtonObj);

            DRPlayerPrefs.SetInt(DRCommonUIUtility.ChangeIconTypeSaveKey, (int)DRConstant.ChangeButtonType.Right);

            DRPlayerManager playerManager = DRPlayerManager.Inst;
            if (playerManager.RefCommandButtonCtrl != null)
            {
                playerManager.RefCommandButtonCtrl.OnChangeButtonOptionSetting(DRConstant.ChangeButtonType.Right);
            }
        }

        public void OnIntroductionEnableButtonClick()
        {
            DRCommonUIUtility.ChangeButtonGrayOut(false, false, IntroductionEnableButtonObj);
            DRCommonUIUtility.ChangeButtonGrayOut(true, true, IntroductionDisableButtonObj);

            // The caution label is shown only while introductions are disabled.
            IntroductionCautionLabel.gameObject.SetActive(false);

            DRPlayerPrefs.SetString(DRCommonUIUtility.IntroductionSaveKey, bool.TrueString);
        }

        public void OnIntroductionDisableButtonClick()
        {
            DRCommonUIUtility.ChangeButtonGrayOut(true, true, IntroductionEnableButtonObj);
            DRCommonUIUtility.ChangeButtonGrayOut(false, false, IntroductionDisableButtonObj);

            IntroductionCautionLabel.gameObject.SetActive(true);

            DRPlayerPrefs.SetString(DRCommonUIUtility.IntroductionSaveKey, bool.FalseString);
        }

        private void InitializeOptionData()
        {
            SettingOptionButton(DRCommonUIUtility.ElementSaveKey, ElementEnableButtonObj, ElementDisableButtonObj);
            SettingOptionButton(DRCommonUIUtility.SkillGaugeTypeSaveKey, SkillGaugeType1ButtonObj, SkillGaugeType2ButtonObj);
            SettingOptionButton(DRCommonUIUtility.ShotTimerTypeSaveKey, ShotTimerType1ButtonObj, ShotTimerType2ButtonObj);

            SettingOptionButton(DRCommonUIUtility.ChangeIconTypeSaveKey, ChangeLeftButtonObj, ChangeCenterButtonObj, ChangeRightButtonObj);

            SettingOptionButton(DRCommonUIUtility.IntroductionSaveKey, IntroductionEnableButtonObj, IntroductionDisableButtonObj);

            // The label starts hidden, so with no saved value it stays hidden.
            IntroductionCautionLabel.gameObject.SetActive(false);
            if(DRPlayerPrefs.HasKey(DRCommonUIUtility.IntroductionSaveKey))
            {
                // The stored text must be True or False as written by the handlers, since
                // bool.Parse throws FormatException on any other text.
                bool caution = !(bool.Parse(DRPlayerPrefs.GetString(DRCommonUIUtility.IntroductionSaveKey)));

                IntroductionCautionLabel.gameObject.SetActive(caution);
            }

            // With no saved key, each slider keeps the value it already had.
            if (DRPlayerPrefs.HasKey(DRCommonUIUtility.BGMSaveKey))
            {
                BGMSlider.value = DRPlayerPrefs.GetFloat(DRCommonUIUtility.BGMSaveKey);
            }

            if (DRPlayerPrefs.HasKey(DRCommonUIUtility.SESaveKey))
            {
                SESlider.value = DRPlayerPrefs.GetFloat(DRCommonUIUtility.SESaveKey);
            }
        }

        /// <summary>
        /// For a saved True, button1 is passed false, false and button2 true, true. For a saved
        /// False the roles swap. With no key, button1 is treated as chosen. bool.Parse throws on
        /// any stored text other than True or False.
        /// </summary>
        private void SettingOptionButton(string saveKeyName, GameObject button1Obj, GameObject button2Obj)
        {
            if (DRPlayerPrefs.HasKey(saveKeyName))
            {
                bool isEnable = bool.Parse(DRPlayerPrefs.GetString(saveKeyName));

                DRCommonUIUtility.ChangeButtonGrayOut(!isEnable, !isEnable, button1Obj);
                DRCommonUIUtility.ChangeButtonGrayOut(isEnable, isEnable, button2Obj);
            }
            else
            {
                DRCommonUIUtility.ChangeButtonGrayOut(false, false, button1Obj);
                DRCommonUIUtility.ChangeButtonGrayOut(true, true, button2Obj);
            }
        }

        /// <summary>
        /// Grays every button except the one matching the saved ChangeButtonType. For example, a
        /// stored value equal to Right grays buttons 1 and 2. With no key, or an int that matches
        /// no case, the center button is left chosen.
        /// </summary>
        private void SettingOptionButton(string saveKeyName, GameObject button1Obj, GameObject button2Obj, GameObject button3Obj)
        {
            if (DRPlayerPrefs.HasKey(saveKeyName))
            {
                int value = DRPlayerPrefs.GetInt(saveKeyName);

                bool isButton1Gray = false;
                bool isButton2Gray = false;
                bool isButton3Gray = false;

                DRConstant.ChangeButtonType type = (DRConstant.ChangeButtonType)value;
                switch(type)
                {
                    case DRConstant.ChangeButtonType.Left:
                        isButton2Gray = true;
                        isButton3Gray = true;
                        break;
                    case DRConstant.ChangeButtonType.Center:
                        isButton1Gray = true;
                        isButton3Gray = true;
                        break;
                    case DRConstant.ChangeButtonType.Right:
                        isButton1Gray = true;
                        isButton2Gray = true;
                        break;
                    default:
                        isButton1Gray = true;
                        isButton3Gray = true;
                        break;
                }

                DRCommonUIUtility.ChangeButtonGrayOut(isButton1Gray, isButton1Gray, button1Obj);
                DRCommonUIUtility.ChangeButtonGrayOut(isButton2Gray, isButton2Gray, button2Obj);
                DRCommonUIUtility.ChangeButtonGrayOut(isButton3Gray, isButton3Gray, button3Obj);
            }
            else
            {
                DRCommonUIUtility.ChangeButtonGrayOut(true, true, button1Obj);
                DRCommonUIUtility.ChangeButtonGrayOut(false, false, button2Obj);
                DRCommonUIUtility.ChangeButtonGrayOut(true, true, button3Obj);
            }
        }

        private void SaveBGMData()
        {
            // The value is written and flushed with Save before the volume is applied.
            DRPlayerPrefs.SetFloat(DRCommonUIUtility.BGMSaveKey, BGMSlider.value);
			DRPlayerPrefs.Save();
            SysGame.Sound.SetBGMVolume(BGMSlider.value);
        }

        private void SaveSEData()
        {
            // The volume is applied before the stored value is compared.
            SysGame.Sound.SetSEVolume(SESlider.value);
            // The comparison uses the value saved before this change, so the test sound plays only
            // when the slider has actually moved.
            if (DRPlayerPrefs.GetFloat(DRCommonUIUtility.SESaveKey) != SESlider.value)
            {
                SysGame.Sound.PlaySE("SE_Cmn_Option_SETest", null, 0f);
            }
            // The new value overwrites the old one after the comparison, then Save flushes it.
            DRPlayerPrefs.SetFloat(DRCommonUIUtility.SESaveKey, SESlider.value);
	            DRPlayerPrefs.Save();
        }
    }
