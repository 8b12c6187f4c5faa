/*
 * Code-behind for a borderless hand calibration window. Picking a finger bone with a radio button
 * loads that bone's Coefficient, Offset and Balance values from the CalibrationManager into slider
 * and text box pairs. Moving a slider writes the new value back for whichever bone's name is
 * currently shown in that axis label. The left and right hands have mirrored handlers, and
 * L_CurrentBone and R_CurrentBone remember the last bone per hand so Reload can replay its click
 * handler after a reset. Thumb1 shows pitch, yaw and roll; Index1, Middle1, Ring1 and Pinky1 show
 * pitch and yaw; every other bone shows pitch only. Init must supply the manager before any bone
 * is selected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using HandDriverWPF.Models;
using HandDriverWPF.Services;
using Microsoft.Extensions.Logging;
using Image = System.Windows.Controls.Image;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Threading;
using RadioButton = System.Windows.Controls.RadioButton;
using static HandDriverWPF.Models.CalibrationDataModel;
using HandDriverWPF.Setting;
namespace HandDriverWPF.Setting
{
    /// <summary>
    /// HandSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HandSettingWindow : System.Windows.Window
    {
        private TextBox? CurrentBox = new TextBox();

        /// <summary>
        /// Index of the last bone selected on the left hand, in the numbering used by Reload's
        /// switch: 0 is Thumb3, 1 is Thumb2, 2 is Thumb1, and 3 to 14 run from Index1 to Pinky3. It
        /// starts at -1, which means nothing has been chosen yet, and Reload then leaves the left
        /// panel alone.
        /// </summary>
        int L_CurrentBone = -1;
        /// <summary>
        /// Right-hand counterpart of L_CurrentBone, with the same 0 to 14 numbering and the same -1
        /// start. Each value is set only by the matching Rb_R_* handler and read only by Reload.
        /// </summary>
        int R_CurrentBone = -1;
        /// <summary>
        /// Logger passed in at construction. Its category type is SettingWindow, not this window.
        /// </summary>
        private ILogger<SettingWindow> _logger;

        /// <summary>
        /// Chinese, English and Japanese language dictionaries, each given a relative URI. Setting
        /// Source makes WPF load each dictionary while this field initializer runs, which happens
        /// before the constructor body and so before InitializeComponent.
        /// </summary>
        private List<ResourceDictionary> DictionaryList = new List<ResourceDictionary>
        {
            new ResourceDictionary() { Source = new Uri("/Languages/zh-CN.xaml", UriKind.Relative) },
            new ResourceDictionary() { Source = new Uri("/Languages/en-US.xaml", UriKind.Relative) },
            new ResourceDictionary() { Source = new Uri("/Languages/ja-JP.xaml", UriKind.Relative) }
        };

        /// <summary>
        /// Calibration store assigned by Init, and null until then. The bone click handlers call
        /// into it directly, so they need Init first. The slider and reset handlers use ?. instead,
        /// and quietly store nothing while it is null.
        /// </summary>
        private CalibrationManager _CalibrationManager;

        /// <summary>
        /// Builds the XAML tree, hides all six axis grids so no parameter panel shows until a bone
        /// is chosen, and switches the calling thread's culture to en-US.
        /// </summary>
        public HandSettingWindow(ILogger<SettingWindow> logger)
        {
            // Must come first, because the Grid_*, Text_* and Slider_* fields used below and in
            // every handler are only assigned by InitializeComponent.
            InitializeComponent();
            _logger = logger;
            // Hidden rather than Collapsed keeps each grid's layout space. The window therefore
            // does not reflow when a bone handler later makes a grid visible.
            Grid_L_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_L_Pitch.Visibility = System.Windows.Visibility.Hidden;
            Grid_L_Yaw.Visibility = System.Windows.Visibility.Hidden;
            Grid_R_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_R_Pitch.Visibility = System.Windows.Visibility.Hidden;
            Grid_R_Yaw.Visibility = System.Windows.Visibility.Hidden;
            // With en-US, ToString("F1") in the handlers always uses a period, so a coefficient of
            // 1.5 shows as "1.5" and not "1,5". The culture is set on the current thread, so it
            // also applies to any later code running on that thread, not only to this window.
            CultureInfo cultureInfo = new CultureInfo("en-US");
            System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
            System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
        }

        /// <summary>
        /// Must run before any Rb_* handler or Reload, because those read from the manager without
        /// a null check. Calling it again swaps in another manager, but the values on screen stay
        /// the ones read from the old manager until a bone is clicked again.
        /// </summary>
        public void Init(CalibrationManager calibrationManager)
        {
            _CalibrationManager = calibrationManager;
        }

        /// <summary>
        /// Replays the click handler of the last bone on each hand, so labels, grid visibility and
        /// sliders are read again from the manager, for example after HandSetting_Reset. It passes
        /// null for sender and args because the handlers never read them. Each case number must
        /// match the value the corresponding handler stores in L_CurrentBone or R_CurrentBone.
        /// </summary>
        public void Reload()
        {
            // For -1, the start value, or anything outside 0 to 14, the default branch runs and
            // the left panel keeps whatever it currently shows.
            switch (L_CurrentBone)
            {
                // The thumb is numbered in reverse: case 0 is Thumb3 and case 2 is Thumb1. Every
                // other finger counts upward from segment 1, starting at case 3 for Index1.
                case 0: Rb_L_Thumb_3_Clicked(null, null);break;
                case 1: Rb_L_Thumb_2_Clicked(null, null);break;
                case 2: Rb_L_Thumb_1_Clicked(null, null);break;
                // Setting slider values inside a replayed handler fires their ValueChanged
                // handlers wherever a value actually changes. Those handlers write the reloaded
                // numbers straight back to the manager for the same bone.
                case 3: Rb_L_Index_1_Clicked(null, null);break;
                case 4: Rb_L_Index_2_Clicked(null, null);break;
                case 5: Rb_L_Index_3_Clicked(null, null);break;
                case 6: Rb_L_Middle_1_Clicked(null, null);break;
                case 7: Rb_L_Middle_2_Clicked(null, null);break;
                case 8: Rb_L_Middle_3_Clicked(null, null);break;
                case 9: Rb_L_Ring_1_Clicked(null, null);break;
                case 10: Rb_L_Ring_2_Clicked(null, null);break;
                case 11: Rb_L_Ring_3_Clicked(null, null);break;
                case 12: Rb_L_Pinky_1_Clicked(null, null);break;
                case 13: Rb_L_Pinky_2_Clicked(null, null);break;
                case 14: Rb_L_Pinky_3_Clicked(null, null);break;
                default:
                    break;
            }

            // The right hand is replayed independently. Its switch touches only the R_ grids,
            // labels and sliders, so the left panel is not affected.
            switch (R_CurrentBone)
            {
                // Same numbering as the left switch. Case 0 calls Rb_R_Thumb_3_Clicked, matching
                // the R_CurrentBone value that handler stores.
                case 0: Rb_R_Thumb_3_Clicked(null, null); break;
                case 1: Rb_R_Thumb_2_Clicked(null, null);break;
                case 2: Rb_R_Thumb_1_Clicked(null, null);break;
                case 3: Rb_R_Index_1_Clicked(null, null);break;
                case 4: Rb_R_Index_2_Clicked(null, null);break;
                case 5: Rb_R_Index_3_Clicked(null, null);break;
                case 6: Rb_R_Middle_1_Clicked(null, null);break;
                case 7: Rb_R_Middle_2_Clicked(null, null);break;
                case 8: Rb_R_Middle_3_Clicked(null, null);break;
                case 9: Rb_R_Ring_1_Clicked(null, null);break;
                case 10: Rb_R_Ring_2_Clicked(null, null);break;
                case 11: Rb_R_Ring_3_Clicked(null, null);break;
                case 12: Rb_R_Pinky_1_Clicked(null, null);break;
                case 13: Rb_R_Pinky_2_Clicked(null, null);break;
                case 14: Rb_R_Pinky_3_Clicked(null, null);break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Lets the borderless window be dragged by its border element. DragMove throws
        /// InvalidOperationException unless the left mouse button is down, which is why
        /// ChangedButton is checked first.
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e) 
        {
            if (e.ChangedButton == MouseButton.Left)
                DragMove();    // 允许用户拖拽
        }

        /// <summary>
        /// Hides the window instead of closing it, so the same instance keeps its selected bones
        /// and can be shown again. A closed WPF window cannot be shown again.
        /// </summary>
        private void Exit_Btn(object sender, MouseButtonEventArgs e)
        {
            // Clears keyboard focus before hiding, so no control inside the now hidden window
            // keeps keyboard focus.
            Keyboard.ClearFocus();
            this.Hide();
        }

        // 最小化窗口事件
        private void Minimize_Btn(object sender, MouseButtonEventArgs e)
        {
            // Only changes WindowState. The window stays loaded and keeps its current bone
            // selections and slider values.
            this.WindowState = WindowState.Minimized;
        }

        // L_ Thumb
        public void Rb_L_Thumb_3_Clicked(object sender, RoutedEventArgs e)
        {
            // Selects left Thumb3: stores index 0 for Reload, labels the panels, shows only the
            // pitch grid, then reads the three pitch parameters and pushes them into the text
            // boxes and sliders.
            L_CurrentBone = 0;
            // The bone name must be written before the sliders are set below. Each slider's
            // ValueChanged handler chooses its target bone by comparing this label with the
            // HandSetting_* resources, so setting the sliders first would store Thumb3's values
            // under the previously shown bone.
            Text_Bone_L_Pitch_Name.Text = $"{this.FindResource("HandSetting_Thumb3")}";
            // The yaw label is set even though the yaw grid is hidden. None of the yaw slider
            // handlers match Thumb3, so yaw changes made now are displayed but never stored.
            Text_Bone_L_Yaw_Name.Text = $"{this.FindResource("HandSetting_Thumb3")}";
            // Roll and yaw are hidden because only pitch parameters are read and shown for this
            // bone.
            Grid_L_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_L_Pitch.Visibility = System.Windows.Visibility.Visible;
            Grid_L_Yaw.Visibility = System.Windows.Visibility.Hidden;

            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Thumb3, EulerType.Pitch, ParamType.Coefficient);
            // Offset and Balance are read with the same hand, bone and axis as the coefficient;
            // only the ParamType argument differs.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Thumb3, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Thumb3, EulerType.Pitch, ParamType.Balance);
            // 赋值
            Text_L_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // The offset is shown as a whole number. The cast truncates toward zero, so 12.7 shows
            // as "12" and -3.7 as "-3".
            Text_L_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            // Balance is stored as a fraction and shown as a percentage. For example, 0.25 times
            // 100 is 25, cast to int and shown as "25%".
            Text_L_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // Assigning Value raises the slider's ValueChanged when the value changes, and that
            // handler writes it back to the manager for the bone named above. The coefficient goes
            // back unchanged.
            Slider_L_Pitch_Coefficient.Value = pitchCoefficient;
            // A Slider coerces Value into its own Minimum to Maximum range, so an offset outside
            // that range is clamped. The clamped number, truncated by (int) in the offset handler,
            // is what gets written back.
            Slider_L_Pitch_Offset.Value = pitchOffset;
            // The slider works in percent, so 0.25 becomes 25. Its ValueChanged handler divides by
            // 100 before storing, which returns the fraction.
            Slider_L_Pitch_Balance.Value = pitchBalance * 100;
        }

        /// <summary>
        /// Same steps as Thumb3 for left Thumb2, storing index 1. Only the pitch grid is shown.
        /// </summary>
        public void Rb_L_Thumb_2_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 1 is what Reload's left switch maps back to this handler.
            L_CurrentBone = 1;
            // Written before the sliders for the same reason as in the Thumb3 handler: the pitch
            // slider handlers look up the target bone from this label.
            Text_Bone_L_Pitch_Name.Text = $"{this.FindResource("HandSetting_Thumb2")}";
            Text_Bone_L_Yaw_Name.Text = $"{this.FindResource("HandSetting_Thumb2")}";
            // Roll and yaw stay hidden; their sliders still show whatever bone was last loaded
            // into them.
            Grid_L_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_L_Pitch.Visibility = System.Windows.Visibility.Visible;
            Grid_L_Yaw.Visibility = System.Windows.Visibility.Hidden;

            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Thumb2, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance for left Thumb2; no yaw or roll values are read for this
            // bone.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Thumb2, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Thumb2, EulerType.Pitch, ParamType.Balance);

            // 赋值
            Text_L_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Truncated display of the offset, so 4.9 shows "4".
            Text_L_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_L_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // Slider assignments fire ValueChanged only if the value differs from the current
            // slider position. If the previous bone had the same value, nothing is written back.
            Slider_L_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_L_Pitch_Offset.Value = pitchOffset;
            Slider_L_Pitch_Balance.Value = pitchBalance * 100;
        }

        /// <summary>
        /// Left Thumb1 is the only left bone with a roll axis. All three grids are shown, and nine
        /// parameters are read: Coefficient, Offset and Balance for each of pitch, yaw and roll.
        /// </summary>
        public void Rb_L_Thumb_1_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 2 in Reload's numbering; the thumb runs 0 for Thumb3 down to 2 for Thumb1.
            L_CurrentBone = 2;
            Text_Bone_L_Pitch_Name.Text = $"{this.FindResource("HandSetting_Thumb1")}";
            Text_Bone_L_Yaw_Name.Text = $"{this.FindResource("HandSetting_Thumb1")}";
            // Only this handler writes the left roll label. The roll slider handlers store only
            // while this label equals the Thumb1 resource text, and other bones hide the roll grid
            // without changing the label.
            Text_Bone_L_Roll_Name.Text = $"{this.FindResource("HandSetting_Thumb1")}";
            // All three axes visible; this is the only left handler that makes Grid_L_Roll
            // visible.
            Grid_L_Roll.Visibility = System.Windows.Visibility.Visible;
            Grid_L_Pitch.Visibility = System.Windows.Visibility.Visible;
            Grid_L_Yaw.Visibility = System.Windows.Visibility.Visible;


            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Thumb1, EulerType.Pitch, ParamType.Coefficient);
            // Pitch parameters for Thumb1, read the same way as for the single-axis bones.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Thumb1, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Thumb1, EulerType.Pitch, ParamType.Balance);

            // Yaw parameters, read from the same bone with EulerType.Yaw.
            float yawCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Thumb1, EulerType.Yaw, ParamType.Coefficient);
            float yawOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Thumb1, EulerType.Yaw, ParamType.Offset);
            float yawBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Thumb1, EulerType.Yaw, ParamType.Balance);


            // Roll parameters. Thumb1 is the only bone on which this window reads or writes
            // EulerType.Roll.
            float rollCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Thumb1, EulerType.Roll, ParamType.Coefficient);
            float rollOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Thumb1, EulerType.Roll, ParamType.Offset);
            float rollBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Thumb1, EulerType.Roll, ParamType.Balance);

            // 赋值
            Text_L_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Offset truncated toward zero for display, the same as on every other axis.
            Text_L_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_L_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // Each assignment here may fire the pitch ValueChanged handler, which finds Thumb1 in
            // the pitch label and writes the value straight back.
            Slider_L_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_L_Pitch_Offset.Value = pitchOffset;
            Slider_L_Pitch_Balance.Value = pitchBalance * 100;

            // Yaw text boxes and sliders are filled the same way. The yaw handlers store for
            // Thumb1, so their write-backs reach the manager.
            Text_L_Yaw_Coefficient.Text = yawCoefficient.ToString("F1");
            Text_L_Yaw_Offset.Text = $"{(int)(yawOffset)}";
            Text_L_Yaw_Balance.Text = $"{(int)(yawBalance * 100)}" + "%";
            // Sliders set after the text boxes; the ValueChanged handlers then rewrite the same
            // text from the slider's possibly clamped value.
            Slider_L_Yaw_Coefficient.Value = yawCoefficient;
            Slider_L_Yaw_Offset.Value = yawOffset;
            Slider_L_Yaw_Balance.Value = yawBalance * 100;

            // Roll is filled last. The roll label was set above, so roll write-backs land on
            // Thumb1.
            Text_L_Roll_Coefficient.Text = rollCoefficient.ToString("F1");
            Text_L_Roll_Offset.Text = $"{(int)(rollOffset)}";
            Text_L_Roll_Balance.Text = $"{(int)(rollBalance * 100)}" + "%";
            Slider_L_Roll_Coefficient.Value = rollCoefficient;
            Slider_L_Roll_Offset.Value = rollOffset;
            // Balance percentage for roll, for example 0.1 becomes 10 on the slider.
            Slider_L_Roll_Balance.Value = rollBalance * 100;
        }

        /// <summary>
        /// Left Index1, stored as index 3. Pitch and yaw are shown, roll stays hidden.
        /// </summary>
        public void Rb_L_Index_1_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 3 is the first non-thumb bone in Reload's numbering.
            L_CurrentBone = 3;
            // The label text is also the key the Index1 branches in both the pitch and yaw slider
            // handlers compare against.
            Text_Bone_L_Pitch_Name.Text = $"{this.FindResource("HandSetting_Index1")}";
            Text_Bone_L_Yaw_Name.Text = $"{this.FindResource("HandSetting_Index1")}";
            Grid_L_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_L_Pitch.Visibility = System.Windows.Visibility.Visible;
            // Yaw is shown because Index1 is one of the five bones that have yaw handlers: Thumb1,
            // Index1, Middle1, Ring1 and Pinky1.
            Grid_L_Yaw.Visibility = System.Windows.Visibility.Visible;

            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Index1, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance for Index1.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Index1, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Index1, EulerType.Pitch, ParamType.Balance);

            // Yaw parameters for Index1, read before anything is assigned to the UI.
            float yawCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Index1, EulerType.Yaw, ParamType.Coefficient);
            float yawOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Index1, EulerType.Yaw, ParamType.Offset);
            float yawBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Index1, EulerType.Yaw, ParamType.Balance);

            // 赋值
            Text_L_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Whole-number offset display for pitch.
            Text_L_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_L_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            Slider_L_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_L_Pitch_Offset.Value = pitchOffset;
            Slider_L_Pitch_Balance.Value = pitchBalance * 100;

            // Yaw coefficient with one decimal, for example 0.85 shows "0.8" or "0.9" depending on
            // the float's exact binary value.
            Text_L_Yaw_Coefficient.Text = yawCoefficient.ToString("F1");
            Text_L_Yaw_Offset.Text = $"{(int)(yawOffset)}";
            Text_L_Yaw_Balance.Text = $"{(int)(yawBalance * 100)}" + "%";
            // Each of these may trigger the yaw handlers, which match Index1 and store the value
            // again.
            Slider_L_Yaw_Coefficient.Value = yawCoefficient;
            Slider_L_Yaw_Offset.Value = yawOffset;
            Slider_L_Yaw_Balance.Value = yawBalance * 100;
        }

        /// <summary>
        /// Left Index2, index 4, pitch only. Its yaw label is set but no yaw handler matches
        /// Index2.
        /// </summary>
        public void Rb_L_Index_2_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 4 in Reload's left switch.
            L_CurrentBone = 4;
            // Label written first so pitch slider write-backs are routed to Index2.
            Text_Bone_L_Pitch_Name.Text = $"{this.FindResource("HandSetting_Index2")}";
            Text_Bone_L_Yaw_Name.Text = $"{this.FindResource("HandSetting_Index2")}";
            Grid_L_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_L_Pitch.Visibility = System.Windows.Visibility.Visible;
            // Yaw hidden because only pitch is read for this bone.
            Grid_L_Yaw.Visibility = System.Windows.Visibility.Hidden;


            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Index2, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of Index2.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Index2, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Index2, EulerType.Pitch, ParamType.Balance);
            // 赋值
            Text_L_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Truncating cast, so a negative offset such as -2.5 shows "-2".
            Text_L_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_L_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // The write-back through ValueChanged stores the coefficient unchanged and the balance
            // divided by 100.
            Slider_L_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_L_Pitch_Offset.Value = pitchOffset;
            Slider_L_Pitch_Balance.Value = pitchBalance * 100;
        }

        /// <summary>
        /// Left Index3, index 5, pitch only.
        /// </summary>
        public void Rb_L_Index_3_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 5 in the switch.
            L_CurrentBone = 5;
            // Label must be written before the sliders change, as with every bone handler.
            Text_Bone_L_Pitch_Name.Text = $"{this.FindResource("HandSetting_Index3")}";
            Text_Bone_L_Yaw_Name.Text = $"{this.FindResource("HandSetting_Index3")}";
            Grid_L_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_L_Pitch.Visibility = System.Windows.Visibility.Visible;
            Grid_L_Yaw.Visibility = System.Windows.Visibility.Hidden;


            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Index3, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of Index3.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Index3, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Index3, EulerType.Pitch, ParamType.Balance);
            // 赋值
            Text_L_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Offset display; the fractional part is dropped.
            Text_L_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_L_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // Slider assignments may write back to the manager for Index3.
            Slider_L_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_L_Pitch_Offset.Value = pitchOffset;
            Slider_L_Pitch_Balance.Value = pitchBalance * 100;
        }

        /// <summary>
        /// Left Middle1, index 6, pitch and yaw. Unlike the other two-axis handlers, it reads and
        /// fills pitch completely before reading yaw.
        /// </summary>
        public void Rb_L_Middle_1_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 6 in the switch.
            L_CurrentBone = 6;
            // Both labels carry Middle1 text, which the pitch and yaw handlers compare against.
            Text_Bone_L_Pitch_Name.Text = $"{this.FindResource("HandSetting_Middle1")}";
            Text_Bone_L_Yaw_Name.Text = $"{this.FindResource("HandSetting_Middle1")}";
            Grid_L_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_L_Pitch.Visibility = System.Windows.Visibility.Visible;
            // Yaw visible, since Middle1 has yaw handler branches.
            Grid_L_Yaw.Visibility = System.Windows.Visibility.Visible;


            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Middle1, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of Middle1.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Middle1, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Middle1, EulerType.Pitch, ParamType.Balance);
            // 赋值
            Text_L_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Pitch offset shown truncated.
            Text_L_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_L_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // These may write pitch values back for Middle1 before the yaw values are even read
            // below.
            Slider_L_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_L_Pitch_Offset.Value = pitchOffset;
            Slider_L_Pitch_Balance.Value = pitchBalance * 100;

            // 查询舵机权重
            float yawCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Middle1, EulerType.Yaw, ParamType.Coefficient);
            // Yaw offset of Middle1, read after the pitch sliders have already written back their
            // values.
            float yawOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Middle1, EulerType.Yaw, ParamType.Offset);
            float yawBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Middle1, EulerType.Yaw, ParamType.Balance);
            // 赋值
            Text_L_Yaw_Coefficient.Text = yawCoefficient.ToString("F1");
            // Yaw offset display, truncated toward zero.
            Text_L_Yaw_Offset.Text = $"{(int)(yawOffset)}";
            Text_L_Yaw_Balance.Text = $"{(int)(yawBalance * 100)}" + "%";
            // Yaw write-backs through ValueChanged store for Middle1.
            Slider_L_Yaw_Coefficient.Value = yawCoefficient;
            Slider_L_Yaw_Offset.Value = yawOffset;
            Slider_L_Yaw_Balance.Value = yawBalance * 100;
        }

        /// <summary>
        /// Left Middle2, index 7, pitch only.
        /// </summary>
        public void Rb_L_Middle_2_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 7 in the switch.
            L_CurrentBone = 7;
            // Label first so pitch write-backs target Middle2.
            Text_Bone_L_Pitch_Name.Text = $"{this.FindResource("HandSetting_Middle2")}";
            Text_Bone_L_Yaw_Name.Text = $"{this.FindResource("HandSetting_Middle2")}";
            Grid_L_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_L_Pitch.Visibility = System.Windows.Visibility.Visible;
            Grid_L_Yaw.Visibility = System.Windows.Visibility.Hidden;


            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Middle2, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of Middle2.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Middle2, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Middle2, EulerType.Pitch, ParamType.Balance);
            // 赋值
            Text_L_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Offset display.
            Text_L_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_L_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // May write the same values back for Middle2.
            Slider_L_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_L_Pitch_Offset.Value = pitchOffset;
            Slider_L_Pitch_Balance.Value = pitchBalance * 100;
        }

        /// <summary>
        /// Left Middle3, index 8, pitch only.
        /// </summary>
        public void Rb_L_Middle_3_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 8 in the switch.
            L_CurrentBone = 8;
            // Label first so pitch write-backs target Middle3.
            Text_Bone_L_Pitch_Name.Text = $"{this.FindResource("HandSetting_Middle3")}";
            Text_Bone_L_Yaw_Name.Text = $"{this.FindResource("HandSetting_Middle3")}";
            Grid_L_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_L_Pitch.Visibility = System.Windows.Visibility.Visible;
            Grid_L_Yaw.Visibility = System.Windows.Visibility.Hidden;


            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Middle3, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of Middle3.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Middle3, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Middle3, EulerType.Pitch, ParamType.Balance);
            // 赋值
            Text_L_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Offset display, truncated toward zero.
            Text_L_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_L_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // May write the same values back for Middle3.
            Slider_L_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_L_Pitch_Offset.Value = pitchOffset;
            Slider_L_Pitch_Balance.Value = pitchBalance * 100;
        }

        /// <summary>
        /// Left Ring1, index 9, pitch and yaw.
        /// </summary>
        public void Rb_L_Ring_1_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 9 in the switch.
            L_CurrentBone = 9;
            // Labels must be set before either axis's sliders are assigned.
            Text_Bone_L_Pitch_Name.Text = $"{this.FindResource("HandSetting_Ring1")}";
            Text_Bone_L_Yaw_Name.Text = $"{this.FindResource("HandSetting_Ring1")}";
            Grid_L_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_L_Pitch.Visibility = System.Windows.Visibility.Visible;
            // Yaw visible; Ring1 is matched by every yaw slider handler.
            Grid_L_Yaw.Visibility = System.Windows.Visibility.Visible;


            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Ring1, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of Ring1.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Ring1, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Ring1, EulerType.Pitch, ParamType.Balance);

            // Yaw parameters of Ring1.
            float yawCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Ring1, EulerType.Yaw, ParamType.Coefficient);
            float yawOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Ring1, EulerType.Yaw, ParamType.Offset);
            float yawBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Ring1, EulerType.Yaw, ParamType.Balance);

            // 赋值
            Text_L_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Pitch offset display.
            Text_L_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_L_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // Pitch sliders; any change writes back for Ring1.
            Slider_L_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_L_Pitch_Offset.Value = pitchOffset;
            Slider_L_Pitch_Balance.Value = pitchBalance * 100;

            // Yaw text and sliders follow the same pattern as pitch.
            Text_L_Yaw_Coefficient.Text = yawCoefficient.ToString("F1");
            Text_L_Yaw_Offset.Text = $"{(int)(yawOffset)}";
            Text_L_Yaw_Balance.Text = $"{(int)(yawBalance * 100)}" + "%";
            // Yaw sliders; any change writes back for Ring1.
            Slider_L_Yaw_Coefficient.Value = yawCoefficient;
            Slider_L_Yaw_Offset.Value = yawOffset;
            Slider_L_Yaw_Balance.Value = yawBalance * 100;
        }

        /// <summary>
        /// Left Ring2, index 10, pitch only.
        /// </summary>
        public void Rb_L_Ring_2_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 10 in the switch.
            L_CurrentBone = 10;
            // Label first so pitch write-backs target Ring2.
            Text_Bone_L_Pitch_Name.Text = $"{this.FindResource("HandSetting_Ring2")}";
            Text_Bone_L_Yaw_Name.Text = $"{this.FindResource("HandSetting_Ring2")}";
            Grid_L_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_L_Pitch.Visibility = System.Windows.Visibility.Visible;
            Grid_L_Yaw.Visibility = System.Windows.Visibility.Hidden;


            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Ring2, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of Ring2.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Ring2, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Ring2, EulerType.Pitch, ParamType.Balance);
            // 赋值
            Text_L_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Offset display.
            Text_L_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_L_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // May write the same values back for Ring2.
            Slider_L_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_L_Pitch_Offset.Value = pitchOffset;
            Slider_L_Pitch_Balance.Value = pitchBalance * 100;
        }

        /// <summary>
        /// Left Ring3, index 11, pitch only.
        /// </summary>
        public void Rb_L_Ring_3_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 11 in the switch.
            L_CurrentBone = 11;
            // Label first so pitch write-backs target Ring3.
            Text_Bone_L_Pitch_Name.Text = $"{this.FindResource("HandSetting_Ring3")}";
            Text_Bone_L_Yaw_Name.Text = $"{this.FindResource("HandSetting_Ring3")}";
            Grid_L_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_L_Pitch.Visibility = System.Windows.Visibility.Visible;
            Grid_L_Yaw.Visibility = System.Windows.Visibility.Hidden;


            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Ring3, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of Ring3.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Ring3, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Ring3, EulerType.Pitch, ParamType.Balance);
            // 赋值
            Text_L_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Offset display.
            Text_L_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_L_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // May write the same values back for Ring3.
            Slider_L_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_L_Pitch_Offset.Value = pitchOffset;
            Slider_L_Pitch_Balance.Value = pitchBalance * 100;
        }

        /// <summary>
        /// Left Pinky1, index 12, pitch and yaw.
        /// </summary>
        public void Rb_L_Pinky_1_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 12 in the switch.
            L_CurrentBone = 12;
            // Labels set before any slider is touched.
            Text_Bone_L_Pitch_Name.Text = $"{this.FindResource("HandSetting_Pinky1")}";
            Text_Bone_L_Yaw_Name.Text = $"{this.FindResource("HandSetting_Pinky1")}";
            Grid_L_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_L_Pitch.Visibility = System.Windows.Visibility.Visible;
            // Yaw shown; Pinky1 is the last of the five yaw-capable bones.
            Grid_L_Yaw.Visibility = System.Windows.Visibility.Visible;


            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Pinky1, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of Pinky1.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Pinky1, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Pinky1, EulerType.Pitch, ParamType.Balance);

            // Yaw parameters of Pinky1.
            float yawCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Pinky1, EulerType.Yaw, ParamType.Coefficient);
            float yawOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Pinky1, EulerType.Yaw, ParamType.Offset);
            float yawBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Pinky1, EulerType.Yaw, ParamType.Balance);

            // 赋值
            Text_L_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Pitch offset display.
            Text_L_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_L_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // Pitch sliders; changes write back for Pinky1.
            Slider_L_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_L_Pitch_Offset.Value = pitchOffset;
            Slider_L_Pitch_Balance.Value = pitchBalance * 100;

            // Yaw text boxes.
            Text_L_Yaw_Coefficient.Text = yawCoefficient.ToString("F1");
            Text_L_Yaw_Offset.Text = $"{(int)(yawOffset)}";
            Text_L_Yaw_Balance.Text = $"{(int)(yawBalance * 100)}" + "%";
            // Yaw sliders; changes write back for Pinky1.
            Slider_L_Yaw_Coefficient.Value = yawCoefficient;
            Slider_L_Yaw_Offset.Value = yawOffset;
            Slider_L_Yaw_Balance.Value = yawBalance * 100;
        }

        /// <summary>
        /// Left Pinky2, index 13, pitch only.
        /// </summary>
        public void Rb_L_Pinky_2_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 13 in the switch.
            L_CurrentBone = 13;
            // Label first so pitch write-backs target Pinky2.
            Text_Bone_L_Pitch_Name.Text = $"{this.FindResource("HandSetting_Pinky2")}";
            Text_Bone_L_Yaw_Name.Text = $"{this.FindResource("HandSetting_Pinky2")}";
            Grid_L_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_L_Pitch.Visibility = System.Windows.Visibility.Visible;
            Grid_L_Yaw.Visibility = System.Windows.Visibility.Hidden;


            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Pinky2, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of Pinky2.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Pinky2, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Pinky2, EulerType.Pitch, ParamType.Balance);
            // 赋值
            Text_L_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Offset display.
            Text_L_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_L_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // May write the same values back for Pinky2.
            Slider_L_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_L_Pitch_Offset.Value = pitchOffset;
            Slider_L_Pitch_Balance.Value = pitchBalance * 100;
        }

        /// <summary>
        /// Left Pinky3, index 14, the highest number Reload's switch handles. Pitch only.
        /// </summary>
        public void Rb_L_Pinky_3_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 14; any larger value would fall to Reload's default branch.
            L_CurrentBone = 14;
            // Label first so pitch write-backs target Pinky3.
            Text_Bone_L_Pitch_Name.Text = $"{this.FindResource("HandSetting_Pinky3")}";
            Text_Bone_L_Yaw_Name.Text = $"{this.FindResource("HandSetting_Pinky3")}";
            Grid_L_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_L_Pitch.Visibility = System.Windows.Visibility.Visible;
            Grid_L_Yaw.Visibility = System.Windows.Visibility.Hidden;


            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Pinky3, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of Pinky3.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Pinky3, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Left, BoneType.Pinky3, EulerType.Pitch, ParamType.Balance);
            // 赋值
            Text_L_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Offset display.
            Text_L_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_L_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // May write the same values back for Pinky3.
            Slider_L_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_L_Pitch_Offset.Value = pitchOffset;
            Slider_L_Pitch_Balance.Value = pitchBalance * 100;
        }


        // R_ Part
        // 大拇指
        // R_ Thumb
        public void Rb_R_Thumb_3_Clicked(object sender, RoutedEventArgs e)
        {
            // Right-hand Thumb3, index 0 in R_CurrentBone. It uses HandType.Right and the R_
            // controls but otherwise follows the left Thumb3 steps.
            R_CurrentBone = 0;
            // Right labels are separate from the left ones, so the right slider handlers route by
            // this text alone.
            Text_Bone_R_Pitch_Name.Text = $"{this.FindResource("HandSetting_Thumb3")}";
            Text_Bone_R_Yaw_Name.Text = $"{this.FindResource("HandSetting_Thumb3")}";
            Grid_R_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_R_Pitch.Visibility = System.Windows.Visibility.Visible;
            // Pitch only for Thumb3.
            Grid_R_Yaw.Visibility = System.Windows.Visibility.Hidden;

            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Thumb3, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of right Thumb3.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Thumb3, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Thumb3, EulerType.Pitch, ParamType.Balance);
            // 赋值
            Text_R_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Offset display, truncated toward zero.
            Text_R_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_R_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // May write the same values back for right Thumb3.
            Slider_R_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_R_Pitch_Offset.Value = pitchOffset;
            Slider_R_Pitch_Balance.Value = pitchBalance * 100;
        }

        /// <summary>
        /// Right Thumb2, index 1, pitch only.
        /// </summary>
        public void Rb_R_Thumb_2_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 1 in Reload's right switch.
            R_CurrentBone = 1;
            // Label first so right pitch write-backs target Thumb2.
            Text_Bone_R_Pitch_Name.Text = $"{this.FindResource("HandSetting_Thumb2")}";
            Text_Bone_R_Yaw_Name.Text = $"{this.FindResource("HandSetting_Thumb2")}";
            Grid_R_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_R_Pitch.Visibility = System.Windows.Visibility.Visible;
            Grid_R_Yaw.Visibility = System.Windows.Visibility.Hidden;

            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Thumb2, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of right Thumb2.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Thumb2, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Thumb2, EulerType.Pitch, ParamType.Balance);

            // 赋值
            Text_R_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Offset display.
            Text_R_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_R_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // May write the same values back for right Thumb2.
            Slider_R_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_R_Pitch_Offset.Value = pitchOffset;
            Slider_R_Pitch_Balance.Value = pitchBalance * 100;
        }

        /// <summary>
        /// Right Thumb1, index 2, the only right bone with roll. Nine parameters are read and all
        /// three grids shown.
        /// </summary>
        public void Rb_R_Thumb_1_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 2 in the right switch.
            R_CurrentBone = 2;
            Text_Bone_R_Pitch_Name.Text = $"{this.FindResource("HandSetting_Thumb1")}";
            Text_Bone_R_Yaw_Name.Text = $"{this.FindResource("HandSetting_Thumb1")}";
            // The only writer of the right roll label; the right roll handlers store only while it
            // holds the Thumb1 text.
            Text_Bone_R_Roll_Name.Text = $"{this.FindResource("HandSetting_Thumb1")}";
            // Only place Grid_R_Roll becomes visible.
            Grid_R_Roll.Visibility = System.Windows.Visibility.Visible;
            Grid_R_Pitch.Visibility = System.Windows.Visibility.Visible;
            Grid_R_Yaw.Visibility = System.Windows.Visibility.Visible;

            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Thumb1, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of right Thumb1.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Thumb1, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Thumb1, EulerType.Pitch, ParamType.Balance);
            // Yaw parameters of right Thumb1.
            float yawCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Thumb1, EulerType.Yaw, ParamType.Coefficient);
            float yawOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Thumb1, EulerType.Yaw, ParamType.Offset);
            float yawBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Thumb1, EulerType.Yaw, ParamType.Balance);
            // Roll parameters of right Thumb1.
            float rollCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Thumb1, EulerType.Roll, ParamType.Coefficient);
            float rollOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Thumb1, EulerType.Roll, ParamType.Offset);
            float rollBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Thumb1, EulerType.Roll, ParamType.Balance);

            // 赋值
            Text_R_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Pitch offset display.
            Text_R_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_R_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // Pitch sliders; changes write back for right Thumb1.
            Slider_R_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_R_Pitch_Offset.Value = pitchOffset;
            Slider_R_Pitch_Balance.Value = pitchBalance * 100;

            // Yaw text boxes.
            Text_R_Yaw_Coefficient.Text = yawCoefficient.ToString("F1");
            Text_R_Yaw_Offset.Text = $"{(int)(yawOffset)}";
            Text_R_Yaw_Balance.Text = $"{(int)(yawBalance * 100)}" + "%";
            // Yaw sliders; changes write back for right Thumb1.
            Slider_R_Yaw_Coefficient.Value = yawCoefficient;
            Slider_R_Yaw_Offset.Value = yawOffset;
            Slider_R_Yaw_Balance.Value = yawBalance * 100;

            // Roll text boxes.
            Text_R_Roll_Coefficient.Text = rollCoefficient.ToString("F1");
            Text_R_Roll_Offset.Text = $"{(int)(rollOffset)}";
            Text_R_Roll_Balance.Text = $"{(int)(rollBalance * 100)}" + "%";
            // Roll sliders; the roll handlers match Thumb1 and store.
            Slider_R_Roll_Coefficient.Value = rollCoefficient;
            Slider_R_Roll_Offset.Value = rollOffset;
            Slider_R_Roll_Balance.Value = rollBalance * 100;
        }

        // INDEX
        public void Rb_R_Index_1_Clicked(object sender, RoutedEventArgs e)
        {
            // Right Index1, index 3, pitch and yaw.
            R_CurrentBone = 3;
            // Labels first so both axes' write-backs target Index1.
            Text_Bone_R_Pitch_Name.Text = $"{this.FindResource("HandSetting_Index1")}";
            Text_Bone_R_Yaw_Name.Text = $"{this.FindResource("HandSetting_Index1")}";
            Grid_R_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_R_Pitch.Visibility = System.Windows.Visibility.Visible;
            // Yaw visible for Index1.
            Grid_R_Yaw.Visibility = System.Windows.Visibility.Visible;

            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Index1, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of right Index1.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Index1, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Index1, EulerType.Pitch, ParamType.Balance);
            // Yaw parameters of right Index1.
            float yawCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Index1, EulerType.Yaw, ParamType.Coefficient);
            float yawOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Index1, EulerType.Yaw, ParamType.Offset);
            float yawBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Index1, EulerType.Yaw, ParamType.Balance);

            // 赋值
            Text_R_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Pitch offset display.
            Text_R_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_R_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // Pitch sliders may write back.
            Slider_R_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_R_Pitch_Offset.Value = pitchOffset;
            Slider_R_Pitch_Balance.Value = pitchBalance * 100;

            // Yaw text boxes.
            Text_R_Yaw_Coefficient.Text = yawCoefficient.ToString("F1");
            Text_R_Yaw_Offset.Text = $"{(int)(yawOffset)}";
            Text_R_Yaw_Balance.Text = $"{(int)(yawBalance * 100)}" + "%";
            // Yaw sliders may write back for right Index1.
            Slider_R_Yaw_Coefficient.Value = yawCoefficient;
            Slider_R_Yaw_Offset.Value = yawOffset;
            Slider_R_Yaw_Balance.Value = yawBalance * 100;
        }

        /// <summary>
        /// Right Index2, index 4, pitch only.
        /// </summary>
        public void Rb_R_Index_2_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 4 in the right switch.
            R_CurrentBone = 4;
            // Label first so pitch write-backs target Index2.
            Text_Bone_R_Pitch_Name.Text = $"{this.FindResource("HandSetting_Index2")}";
            Text_Bone_R_Yaw_Name.Text = $"{this.FindResource("HandSetting_Index2")}";
            Grid_R_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_R_Pitch.Visibility = System.Windows.Visibility.Visible;
            Grid_R_Yaw.Visibility = System.Windows.Visibility.Hidden;

            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Index2, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of right Index2.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Index2, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Index2, EulerType.Pitch, ParamType.Balance);

            // 赋值
            Text_R_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Offset display.
            Text_R_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_R_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // May write the same values back for right Index2.
            Slider_R_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_R_Pitch_Offset.Value = pitchOffset;
            Slider_R_Pitch_Balance.Value = pitchBalance * 100;
        }

        /// <summary>
        /// Right Index3, index 5, pitch only.
        /// </summary>
        public void Rb_R_Index_3_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 5 in the right switch.
            R_CurrentBone = 5;
            // Label first so pitch write-backs target Index3.
            Text_Bone_R_Pitch_Name.Text = $"{this.FindResource("HandSetting_Index3")}";
            Text_Bone_R_Yaw_Name.Text = $"{this.FindResource("HandSetting_Index3")}";
            Grid_R_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_R_Pitch.Visibility = System.Windows.Visibility.Visible;
            Grid_R_Yaw.Visibility = System.Windows.Visibility.Hidden;

            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Index3, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of right Index3.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Index3, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Index3, EulerType.Pitch, ParamType.Balance);
            // 赋值
            Text_R_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Offset display.
            Text_R_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_R_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // May write the same values back for right Index3.
            Slider_R_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_R_Pitch_Offset.Value = pitchOffset;
            Slider_R_Pitch_Balance.Value = pitchBalance * 100;
        }

        // Middle
        public void Rb_R_Middle_1_Clicked(object sender, RoutedEventArgs e)
        {
            // Right Middle1, index 6. As on the left, it fills pitch completely before reading
            // yaw.
            R_CurrentBone = 6;
            // Labels first so both axes' write-backs target Middle1.
            Text_Bone_R_Pitch_Name.Text = $"{this.FindResource("HandSetting_Middle1")}";
            Text_Bone_R_Yaw_Name.Text = $"{this.FindResource("HandSetting_Middle1")}";
            Grid_R_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_R_Pitch.Visibility = System.Windows.Visibility.Visible;
            // Yaw visible for Middle1.
            Grid_R_Yaw.Visibility = System.Windows.Visibility.Visible;

            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Middle1, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of right Middle1.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Middle1, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Middle1, EulerType.Pitch, ParamType.Balance);
            // 赋值
            Text_R_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Pitch offset display.
            Text_R_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_R_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // Pitch sliders may write back before yaw is read.
            Slider_R_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_R_Pitch_Offset.Value = pitchOffset;
            Slider_R_Pitch_Balance.Value = pitchBalance * 100;

            // 查询舵机权重
            float yawCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Middle1, EulerType.Yaw, ParamType.Coefficient);
            // Yaw offset and balance of right Middle1.
            float yawOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Middle1, EulerType.Yaw, ParamType.Offset);
            float yawBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Middle1, EulerType.Yaw, ParamType.Balance);
            // 赋值
            Text_R_Yaw_Coefficient.Text = yawCoefficient.ToString("F1");
            // Yaw offset display.
            Text_R_Yaw_Offset.Text = $"{(int)(yawOffset)}";
            Text_R_Yaw_Balance.Text = $"{(int)(yawBalance * 100)}" + "%";
            // Yaw sliders may write back for right Middle1.
            Slider_R_Yaw_Coefficient.Value = yawCoefficient;
            Slider_R_Yaw_Offset.Value = yawOffset;
            Slider_R_Yaw_Balance.Value = yawBalance * 100;
        }

        /// <summary>
        /// Right Middle2, index 7, pitch only.
        /// </summary>
        public void Rb_R_Middle_2_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 7 in the right switch.
            R_CurrentBone = 7;
            // Label first so pitch write-backs target Middle2.
            Text_Bone_R_Pitch_Name.Text = $"{this.FindResource("HandSetting_Middle2")}";
            Text_Bone_R_Yaw_Name.Text = $"{this.FindResource("HandSetting_Middle2")}";
            Grid_R_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_R_Pitch.Visibility = System.Windows.Visibility.Visible;
            Grid_R_Yaw.Visibility = System.Windows.Visibility.Hidden;

            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Middle2, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of right Middle2.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Middle2, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Middle2, EulerType.Pitch, ParamType.Balance);
            // 赋值
            Text_R_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Offset display.
            Text_R_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_R_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // May write the same values back for right Middle2.
            Slider_R_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_R_Pitch_Offset.Value = pitchOffset;
            Slider_R_Pitch_Balance.Value = pitchBalance * 100;
        }

        /// <summary>
        /// Right Middle3, index 8, pitch only.
        /// </summary>
        public void Rb_R_Middle_3_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 8 in the right switch.
            R_CurrentBone = 8;
            // Label first so pitch write-backs target Middle3.
            Text_Bone_R_Pitch_Name.Text = $"{this.FindResource("HandSetting_Middle3")}";
            Text_Bone_R_Yaw_Name.Text = $"{this.FindResource("HandSetting_Middle3")}";
            Grid_R_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_R_Pitch.Visibility = System.Windows.Visibility.Visible;
            Grid_R_Yaw.Visibility = System.Windows.Visibility.Hidden;

            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Middle3, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of right Middle3.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Middle3, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Middle3, EulerType.Pitch, ParamType.Balance);
            // 赋值
            Text_R_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Offset display.
            Text_R_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_R_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // May write the same values back for right Middle3.
            Slider_R_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_R_Pitch_Offset.Value = pitchOffset;
            Slider_R_Pitch_Balance.Value = pitchBalance * 100;
        }

        // Ring
        public void Rb_R_Ring_1_Clicked(object sender, RoutedEventArgs e)
        {
            // Right Ring1, index 9, pitch and yaw.
            R_CurrentBone = 9;
            // Labels first so both axes' write-backs target Ring1.
            Text_Bone_R_Pitch_Name.Text = $"{this.FindResource("HandSetting_Ring1")}";
            Text_Bone_R_Yaw_Name.Text = $"{this.FindResource("HandSetting_Ring1")}";
            Grid_R_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_R_Pitch.Visibility = System.Windows.Visibility.Visible;
            // Yaw visible for Ring1.
            Grid_R_Yaw.Visibility = System.Windows.Visibility.Visible;

            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Ring1, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of right Ring1.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Ring1, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Ring1, EulerType.Pitch, ParamType.Balance);
            // Yaw parameters of right Ring1.
            float yawCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Ring1, EulerType.Yaw, ParamType.Coefficient);
            float yawOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Ring1, EulerType.Yaw, ParamType.Offset);
            float yawBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Ring1, EulerType.Yaw, ParamType.Balance);

            // 赋值
            Text_R_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Pitch offset display.
            Text_R_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_R_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // Pitch sliders may write back.
            Slider_R_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_R_Pitch_Offset.Value = pitchOffset;
            Slider_R_Pitch_Balance.Value = pitchBalance * 100;

            // Yaw text boxes.
            Text_R_Yaw_Coefficient.Text = yawCoefficient.ToString("F1");
            Text_R_Yaw_Offset.Text = $"{(int)(yawOffset)}";
            Text_R_Yaw_Balance.Text = $"{(int)(yawBalance * 100)}" + "%";
            // Yaw sliders may write back for right Ring1.
            Slider_R_Yaw_Coefficient.Value = yawCoefficient;
            Slider_R_Yaw_Offset.Value = yawOffset;
            Slider_R_Yaw_Balance.Value = yawBalance * 100;
        }

        /// <summary>
        /// Right Ring2, index 10, pitch only.
        /// </summary>
        public void Rb_R_Ring_2_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 10 in the right switch.
            R_CurrentBone = 10;
            // Label first so pitch write-backs target Ring2.
            Text_Bone_R_Pitch_Name.Text = $"{this.FindResource("HandSetting_Ring2")}";
            Text_Bone_R_Yaw_Name.Text = $"{this.FindResource("HandSetting_Ring2")}";
            Grid_R_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_R_Pitch.Visibility = System.Windows.Visibility.Visible;
            Grid_R_Yaw.Visibility = System.Windows.Visibility.Hidden;

            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Ring2, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of right Ring2.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Ring2, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Ring2, EulerType.Pitch, ParamType.Balance);
            // 赋值
            Text_R_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Offset display.
            Text_R_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_R_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // May write the same values back for right Ring2.
            Slider_R_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_R_Pitch_Offset.Value = pitchOffset;
            Slider_R_Pitch_Balance.Value = pitchBalance * 100;
        }

        /// <summary>
        /// Right Ring3, index 11, pitch only.
        /// </summary>
        public void Rb_R_Ring_3_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 11 in the right switch.
            R_CurrentBone = 11;
            // Label first so pitch write-backs target Ring3.
            Text_Bone_R_Pitch_Name.Text = $"{this.FindResource("HandSetting_Ring3")}";
            Text_Bone_R_Yaw_Name.Text = $"{this.FindResource("HandSetting_Ring3")}";
            Grid_R_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_R_Pitch.Visibility = System.Windows.Visibility.Visible;
            Grid_R_Yaw.Visibility = System.Windows.Visibility.Hidden;

            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Ring3, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of right Ring3.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Ring3, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Ring3, EulerType.Pitch, ParamType.Balance);
            // 赋值
            Text_R_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Offset display.
            Text_R_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_R_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // May write the same values back for right Ring3.
            Slider_R_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_R_Pitch_Offset.Value = pitchOffset;
            Slider_R_Pitch_Balance.Value = pitchBalance * 100;
        }

        // Pinky
        public void Rb_R_Pinky_1_Clicked(object sender, RoutedEventArgs e)
        {
            // Right Pinky1, index 12, pitch and yaw.
            R_CurrentBone = 12;
            // Labels first so both axes' write-backs target Pinky1.
            Text_Bone_R_Pitch_Name.Text = $"{this.FindResource("HandSetting_Pinky1")}";
            Text_Bone_R_Yaw_Name.Text = $"{this.FindResource("HandSetting_Pinky1")}";
            Grid_R_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_R_Pitch.Visibility = System.Windows.Visibility.Visible;
            // Yaw visible for Pinky1.
            Grid_R_Yaw.Visibility = System.Windows.Visibility.Visible;

            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Pinky1, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of right Pinky1.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Pinky1, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Pinky1, EulerType.Pitch, ParamType.Balance);
            // Yaw parameters of right Pinky1.
            float yawCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Pinky1, EulerType.Yaw, ParamType.Coefficient);
            float yawOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Pinky1, EulerType.Yaw, ParamType.Offset);
            float yawBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Pinky1, EulerType.Yaw, ParamType.Balance);

            // 赋值
            Text_R_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Pitch offset display.
            Text_R_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_R_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // Pitch sliders may write back.
            Slider_R_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_R_Pitch_Offset.Value = pitchOffset;
            Slider_R_Pitch_Balance.Value = pitchBalance * 100;

            // Yaw text boxes.
            Text_R_Yaw_Coefficient.Text = yawCoefficient.ToString("F1");
            Text_R_Yaw_Offset.Text = $"{(int)(yawOffset)}";
            Text_R_Yaw_Balance.Text = $"{(int)(yawBalance * 100)}" + "%";
            // Yaw sliders may write back for right Pinky1.
            Slider_R_Yaw_Coefficient.Value = yawCoefficient;
            Slider_R_Yaw_Offset.Value = yawOffset;
            Slider_R_Yaw_Balance.Value = yawBalance * 100;
        }

        /// <summary>
        /// Right Pinky2, index 13, pitch only.
        /// </summary>
        public void Rb_R_Pinky_2_Clicked(object sender, RoutedEventArgs e)
        {
            // Index 13 in the right switch.
            R_CurrentBone = 13;
            // Label first so pitch write-backs target Pinky2.
            Text_Bone_R_Pitch_Name.Text = $"{this.FindResource("HandSetting_Pinky2")}";
            Text_Bone_R_Yaw_Name.Text = $"{this.FindResource("HandSetting_Pinky2")}";
            Grid_R_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_R_Pitch.Visibility = System.Windows.Visibility.Visible;
            Grid_R_Yaw.Visibility = System.Windows.Visibility.Hidden;

            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Pinky2, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of right Pinky2.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Pinky2, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Pinky2, EulerType.Pitch, ParamType.Balance);
            // 赋值
            Text_R_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Offset display.
            Text_R_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_R_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // May write the same values back for right Pinky2.
            Slider_R_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_R_Pitch_Offset.Value = pitchOffset;
            Slider_R_Pitch_Balance.Value = pitchBalance * 100;
        }

        public void Rb_R_Pinky_3_Clicked(object sender, RoutedEventArgs e)
        {
            // Right Pinky3, index 14, the last case in Reload's right switch. Pitch only.
            R_CurrentBone = 14;
            // Label first so pitch write-backs target Pinky3.
            Text_Bone_R_Pitch_Name.Text = $"{this.FindResource("HandSetting_Pinky3")}";
            Text_Bone_R_Yaw_Name.Text = $"{this.FindResource("HandSetting_Pinky3")}";
            Grid_R_Roll.Visibility = System.Windows.Visibility.Hidden;
            Grid_R_Pitch.Visibility = System.Windows.Visibility.Visible;
            Grid_R_Yaw.Visibility = System.Windows.Visibility.Hidden;

            // 查询舵机权重
            float pitchCoefficient = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Pinky3, EulerType.Pitch, ParamType.Coefficient);
            // Pitch offset and balance of right Pinky3.
            float pitchOffset = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Pinky3, EulerType.Pitch, ParamType.Offset);
            float pitchBalance = _CalibrationManager.GetDegreeParameter(HandType.Right, BoneType.Pinky3, EulerType.Pitch, ParamType.Balance);
            // 赋值
            Text_R_Pitch_Coefficient.Text = pitchCoefficient.ToString("F1");
            // Offset display.
            Text_R_Pitch_Offset.Text = $"{(int)(pitchOffset)}";
            Text_R_Pitch_Balance.Text = $"{(int)(pitchBalance * 100)}" + "%";
            // May write the same values back for right Pinky3.
            Slider_R_Pitch_Coefficient.Value = pitchCoefficient;
            Slider_R_Pitch_Offset.Value = pitchOffset;
            Slider_R_Pitch_Balance.Value = pitchBalance * 100;
        }


        /*---------------------以下为部分事件函数区--------------------*/

        //L_Pitch部分
        public void Slider_L_Pitch_Coefficient_ValueChanged(object sender,RoutedPropertyChangedEventArgs<double> e)
        {
            // Mirrors the slider into its text box with one decimal, then stores the value as the
            // pitch Coefficient of whichever left bone's localized name is in the pitch label. If
            // the label matches none of the fifteen names, as before any bone is chosen, only the
            // text changes. The checks are separate ifs, so each matching branch writes.
            Text_L_Pitch_Coefficient.Text = e.NewValue.ToString("F1");
            // FindResource runs again for every comparison, and it throws when a key cannot be
            // found. Every HandSetting_* key must therefore resolve, or moving this slider raises
            // an exception.
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Thumb3")}")
            {
                // Stores (float)e.NewValue without rounding. A slider at 1.46 shows "1.5" but
                // stores about 1.46, so the text and the stored value can differ in the second
                // decimal.
                _CalibrationManager?.SetDegreeParameter(HandType.Left,(float)e.NewValue,BoneType.Thumb3,EulerType.Pitch,ParamType.Coefficient);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Thumb2")}")
            {
                // Routing depends on display text. If two bones' resource strings were ever
                // identical, both branches would write the same value.
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue, BoneType.Thumb2, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Thumb1")}")
            {
                // Thumb1 pitch is reached both from user drags and from the write-back when
                // Rb_L_Thumb_1_Clicked fills the sliders.
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue, BoneType.Thumb1, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Index1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue, BoneType.Index1, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Index2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue, BoneType.Index2, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Index3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue, BoneType.Index3, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Middle1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue, BoneType.Middle1, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Middle2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue, BoneType.Middle2, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Middle3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue, BoneType.Middle3, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Ring1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue, BoneType.Ring1, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Ring2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue, BoneType.Ring2, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Ring3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue, BoneType.Ring3, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Pinky1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue, BoneType.Pinky1, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Pinky2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue, BoneType.Pinky2, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Pinky3")}")
            {
                // Pinky3 is the last branch. A label that matched none of the fifteen names leaves
                // the manager unchanged.
                _CalibrationManager?.SetDegreeParameter(HandType.Left,(float)e.NewValue, BoneType.Pinky3, EulerType.Pitch, ParamType.Coefficient);
            }
        }

        /// <summary>
        /// Right-hand twin of the left pitch coefficient handler. It reads Text_Bone_R_Pitch_Name
        /// and passes HandType.Right, so left and right selections never affect each other.
        /// </summary>
        public void Slider_R_Pitch_Coefficient_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Text updated first, with one decimal, whether or not any bone matches.
            Text_R_Pitch_Coefficient.Text = e.NewValue.ToString("F1");
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Thumb3")}")
            {
                // Writes nothing while _CalibrationManager is null, because ?. skips the call.
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Thumb3, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Thumb2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Thumb2, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Thumb1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Thumb1, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Index1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Index1, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Index2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Index2, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Index3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Index3, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Middle1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Middle1, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Middle2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Middle2, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Middle3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Middle3, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Ring1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Ring1, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Ring2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Ring2, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Ring3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Ring3, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Pinky1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Pinky1, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Pinky2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Pinky2, EulerType.Pitch, ParamType.Coefficient);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Pinky3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Pinky3, EulerType.Pitch, ParamType.Coefficient);
            }
        }

        /// <summary>
        /// Shows and stores the left pitch offset as a whole number. The (int) cast truncates
        /// toward zero, so a slider at 7.9 shows "7" and stores 7, and -7.9 gives -7.
        /// </summary>
        public void Slider_L_Pitch_Offset_ValueChanged(object sender,RoutedPropertyChangedEventArgs<double> e)
        {
            // Text and stored value agree here, unlike the coefficient handlers, because both use
            // the same truncated int.
            Text_L_Pitch_Offset.Text = $"{(int)e.NewValue}";
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Thumb3")}")
            {
                // Passes the truncated int rather than the double, so fractional slider positions
                // are never stored as offsets.
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Thumb3, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Thumb2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Thumb2, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Thumb1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Thumb1, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Index1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Index1, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Index2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Index2, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Index3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Index3, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Middle1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Middle1, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Middle2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Middle2, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Middle3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Middle3, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Ring1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Ring1, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Ring2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Ring2, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Ring3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Ring3, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Pinky1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Pinky1, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Pinky2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Pinky2, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Pinky3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Pinky3, EulerType.Pitch, ParamType.Offset);
            }
        }

        /// <summary>
        /// Right-hand twin of the left pitch offset handler, truncating the same way and routing by
        /// the right pitch label.
        /// </summary>
        public void Slider_R_Pitch_Offset_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Displayed offset truncated toward zero.
            Text_R_Pitch_Offset.Text = $"{(int)e.NewValue}";
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Thumb3")}")
            {
                // Stored as the same truncated whole number shown in the text box.
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Thumb3, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Thumb2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Thumb2, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Thumb1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Thumb1, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Index1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Index1, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Index2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Index2, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Index3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Index3, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Middle1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Middle1, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Middle2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Middle2, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Middle3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Middle3, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Ring1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Ring1, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Ring2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Ring2, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Ring3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Ring3, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Pinky1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Pinky1, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Pinky2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Pinky2, EulerType.Pitch, ParamType.Offset);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Pinky3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Pinky3, EulerType.Pitch, ParamType.Offset);
            }
        }

        /// <summary>
        /// The text shows the percentage truncated to an integer, while the stored Balance is the
        /// untruncated fraction. A slider at 62.8 shows "62%" and stores about 0.628.
        /// </summary>
        public void Slider_L_Pitch_Balance_ValueChanged(object sender,RoutedPropertyChangedEventArgs<double> e)
        {
            // The "%" suffix is appended to the truncated integer.
            Text_L_Pitch_Balance.Text = $"{(int)e.NewValue}" + "%";
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Thumb3")}")
            {
                // The cast binds before the division, so this is float division. For example, 50
                // becomes 0.5, undoing the times 100 applied when a bone is loaded.
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue / 100, BoneType.Thumb3, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Thumb2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue / 100, BoneType.Thumb2, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Thumb1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue / 100, BoneType.Thumb1, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Index1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue / 100, BoneType.Index1, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Index2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue / 100, BoneType.Index2, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Index3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue / 100, BoneType.Index3, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Middle1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue / 100, BoneType.Middle1, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Middle2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue / 100, BoneType.Middle2, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Middle3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue / 100, BoneType.Middle3, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Ring1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue / 100, BoneType.Ring1, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Ring2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue / 100, BoneType.Ring2, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Ring3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue / 100, BoneType.Ring3, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Pinky1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue / 100, BoneType.Pinky1, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Pinky2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue / 100, BoneType.Pinky2, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_L_Pitch_Name.Text == $"{this.FindResource("HandSetting_Pinky3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue / 100, BoneType.Pinky3, EulerType.Pitch, ParamType.Balance);
            }
        }

        /// <summary>
        /// Right-hand twin of the left pitch balance handler, dividing by 100 the same way before
        /// storing.
        /// </summary>
        public void Slider_R_Pitch_Balance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Truncated percentage display.
            Text_R_Pitch_Balance.Text = $"{(int)e.NewValue}" + "%";
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Thumb3")}")
            {
                // Float division by 100, so a slider at 25 stores 0.25 for the matched right bone.
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue / 100, BoneType.Thumb3, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Thumb2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue / 100, BoneType.Thumb2, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Thumb1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue / 100, BoneType.Thumb1, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Index1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue / 100, BoneType.Index1, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Index2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue / 100, BoneType.Index2, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Index3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue / 100, BoneType.Index3, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Middle1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue / 100, BoneType.Middle1, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Middle2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue / 100, BoneType.Middle2, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Middle3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue / 100, BoneType.Middle3, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Ring1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue / 100, BoneType.Ring1, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Ring2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue / 100, BoneType.Ring2, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Ring3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue / 100, BoneType.Ring3, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Pinky1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue / 100, BoneType.Pinky1, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Pinky2")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue / 100, BoneType.Pinky2, EulerType.Pitch, ParamType.Balance);
            }
            if (Text_Bone_R_Pitch_Name.Text == $"{this.FindResource("HandSetting_Pinky3")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue / 100, BoneType.Pinky3, EulerType.Pitch, ParamType.Balance);
            }
        }
        
        // L_Yaw部分
        public void Slider_L_Yaw_Coefficient_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Only five yaw targets exist here: Thumb1, Index1, Middle1, Ring1 and Pinky1. These
            // are the bones whose click handlers show the yaw grid, so with any other bone in the
            // yaw label the value is displayed but not stored.
            Text_L_Yaw_Coefficient.Text = e.NewValue.ToString("F1");
            // Compared against the yaw label, which every left bone handler rewrites, not the
            // pitch label.
            if (Text_Bone_L_Yaw_Name.Text == $"{this.FindResource("HandSetting_Thumb1")}")
            {
                // Coefficient stored unrounded as a float.
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue, BoneType.Thumb1, EulerType.Yaw, ParamType.Coefficient);
            }
            if (Text_Bone_L_Yaw_Name.Text == $"{this.FindResource("HandSetting_Index1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue, BoneType.Index1, EulerType.Yaw, ParamType.Coefficient);
            }
            if (Text_Bone_L_Yaw_Name.Text == $"{this.FindResource("HandSetting_Middle1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue, BoneType.Middle1, EulerType.Yaw, ParamType.Coefficient);
            }
            if (Text_Bone_L_Yaw_Name.Text == $"{this.FindResource("HandSetting_Ring1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue, BoneType.Ring1, EulerType.Yaw, ParamType.Coefficient);
            }
            if (Text_Bone_L_Yaw_Name.Text == $"{this.FindResource("HandSetting_Pinky1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue, BoneType.Pinky1, EulerType.Yaw, ParamType.Coefficient);
            }
        }
        /// <summary>
        /// Right yaw coefficient, with the same five targets, routed by the right yaw label.
        /// </summary>
        public void Slider_R_Yaw_Coefficient_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // One decimal in the text, full precision in the manager.
            Text_R_Yaw_Coefficient.Text = e.NewValue.ToString("F1");
            if (Text_Bone_R_Yaw_Name.Text == $"{this.FindResource("HandSetting_Thumb1")}")
            {
                // Nothing is stored for right bones without yaw; the text still changes.
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Thumb1, EulerType.Yaw, ParamType.Coefficient);
            }
            if (Text_Bone_R_Yaw_Name.Text == $"{this.FindResource("HandSetting_Index1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Index1, EulerType.Yaw, ParamType.Coefficient);
            }
            if (Text_Bone_R_Yaw_Name.Text == $"{this.FindResource("HandSetting_Middle1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Middle1, EulerType.Yaw, ParamType.Coefficient);
            }
            if (Text_Bone_R_Yaw_Name.Text == $"{this.FindResource("HandSetting_Ring1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Ring1, EulerType.Yaw, ParamType.Coefficient);
            }
            if (Text_Bone_R_Yaw_Name.Text == $"{this.FindResource("HandSetting_Pinky1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Pinky1, EulerType.Yaw, ParamType.Coefficient);
            }
        }

        /// <summary>
        /// Left yaw offset, truncated toward zero for both display and storage, for the five
        /// yaw-capable bones only.
        /// </summary>
        public void Slider_L_Yaw_Offset_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Truncated display.
            Text_L_Yaw_Offset.Text = $"{(int)e.NewValue}";
            if (Text_Bone_L_Yaw_Name.Text == $"{this.FindResource("HandSetting_Thumb1")}")
            {
                // Stores the truncated int.
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Thumb1, EulerType.Yaw, ParamType.Offset);
            }
            if (Text_Bone_L_Yaw_Name.Text == $"{this.FindResource("HandSetting_Index1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Index1, EulerType.Yaw, ParamType.Offset);
            }
            if (Text_Bone_L_Yaw_Name.Text == $"{this.FindResource("HandSetting_Middle1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Middle1, EulerType.Yaw, ParamType.Offset);
            }
            if (Text_Bone_L_Yaw_Name.Text == $"{this.FindResource("HandSetting_Ring1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Ring1, EulerType.Yaw, ParamType.Offset);
            }
            if (Text_Bone_L_Yaw_Name.Text == $"{this.FindResource("HandSetting_Pinky1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Pinky1, EulerType.Yaw, ParamType.Offset);
            }
        }

        /// <summary>
        /// Right yaw offset, truncated the same way and routed by the right yaw label.
        /// </summary>
        public void Slider_R_Yaw_Offset_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Truncated display.
            Text_R_Yaw_Offset.Text = $"{(int)e.NewValue}";
            if (Text_Bone_R_Yaw_Name.Text == $"{this.FindResource("HandSetting_Thumb1")}")
            {
                // Stores the truncated int for the matched right bone.
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Thumb1, EulerType.Yaw, ParamType.Offset);
            }
            if (Text_Bone_R_Yaw_Name.Text == $"{this.FindResource("HandSetting_Index1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Index1, EulerType.Yaw, ParamType.Offset);
            }
            if (Text_Bone_R_Yaw_Name.Text == $"{this.FindResource("HandSetting_Middle1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Middle1, EulerType.Yaw, ParamType.Offset);
            }
            if (Text_Bone_R_Yaw_Name.Text == $"{this.FindResource("HandSetting_Ring1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Ring1, EulerType.Yaw, ParamType.Offset);
            }
            if (Text_Bone_R_Yaw_Name.Text == $"{this.FindResource("HandSetting_Pinky1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Pinky1, EulerType.Yaw, ParamType.Offset);
            }
        }

        /// <summary>
        /// Left yaw balance: the percentage text is truncated, and the stored value is the slider
        /// value divided by 100.
        /// </summary>
        public void Slider_L_Yaw_Balance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The "%" suffix follows the truncated integer.
            Text_L_Yaw_Balance.Text = $"{(int)e.NewValue}" +"%";
            if (Text_Bone_L_Yaw_Name.Text == $"{this.FindResource("HandSetting_Thumb1")}")
            {
                // A slider at 80 stores 0.8 for Thumb1's yaw.
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue/100, BoneType.Thumb1, EulerType.Yaw, ParamType.Balance);
            }
            if (Text_Bone_L_Yaw_Name.Text == $"{this.FindResource("HandSetting_Index1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue / 100, BoneType.Index1, EulerType.Yaw, ParamType.Balance);
            }
            if (Text_Bone_L_Yaw_Name.Text == $"{this.FindResource("HandSetting_Middle1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue / 100, BoneType.Middle1, EulerType.Yaw, ParamType.Balance);
            }
            if (Text_Bone_L_Yaw_Name.Text == $"{this.FindResource("HandSetting_Ring1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue / 100, BoneType.Ring1, EulerType.Yaw, ParamType.Balance);
            }
            if (Text_Bone_L_Yaw_Name.Text == $"{this.FindResource("HandSetting_Pinky1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue / 100, BoneType.Pinky1, EulerType.Yaw, ParamType.Balance);
            }
        }

        /// <summary>
        /// Right yaw balance, converted from percent to a fraction before storing.
        /// </summary>
        public void Slider_R_Yaw_Balance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Truncated percentage display.
            Text_R_Yaw_Balance.Text = $"{(int)e.NewValue}" + "%";
            if (Text_Bone_R_Yaw_Name.Text == $"{this.FindResource("HandSetting_Thumb1")}")
            {
                // Float division by 100 before storing.
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue / 100, BoneType.Thumb1, EulerType.Yaw, ParamType.Balance);
            }
            if (Text_Bone_R_Yaw_Name.Text == $"{this.FindResource("HandSetting_Index1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue / 100, BoneType.Index1, EulerType.Yaw, ParamType.Balance);
            }
            if (Text_Bone_R_Yaw_Name.Text == $"{this.FindResource("HandSetting_Middle1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue / 100, BoneType.Middle1, EulerType.Yaw, ParamType.Balance);
            }
            if (Text_Bone_R_Yaw_Name.Text == $"{this.FindResource("HandSetting_Ring1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue / 100, BoneType.Ring1, EulerType.Yaw, ParamType.Balance);
            }
            if (Text_Bone_R_Yaw_Name.Text == $"{this.FindResource("HandSetting_Pinky1")}")
            {
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue / 100, BoneType.Pinky1, EulerType.Yaw, ParamType.Balance);
            }
        }

        // L_Roll部分

        public void Slider_L_Roll_Coefficient_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Roll is stored only for Thumb1. The check only passes once Rb_L_Thumb_1_Clicked has
            // written the roll label, or if the label already holds that text.
            Text_L_Roll_Coefficient.Text = e.NewValue.ToString("F1");
            // The roll label keeps Thumb1 after other bones are selected, because they hide the
            // roll grid without changing the label.
            if (Text_Bone_L_Roll_Name.Text == $"{this.FindResource("HandSetting_Thumb1")}")
            {
                // Coefficient stored unrounded.
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue, BoneType.Thumb1, EulerType.Roll, ParamType.Coefficient);
            }
        }

        /// <summary>
        /// Right roll coefficient, stored only while the right roll label shows Thumb1.
        /// </summary>
        public void Slider_R_Roll_Coefficient_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // One decimal display.
            Text_R_Roll_Coefficient.Text = e.NewValue.ToString("F1");
            if (Text_Bone_R_Roll_Name.Text == $"{this.FindResource("HandSetting_Thumb1")}")
            {
                // Unrounded float stored for right Thumb1 roll.
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue, BoneType.Thumb1, EulerType.Roll, ParamType.Coefficient);
            }
        }

        /// <summary>
        /// Left roll offset, truncated toward zero for text and storage.
        /// </summary>
        public void Slider_L_Roll_Offset_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Truncated display.
            Text_L_Roll_Offset.Text = $"{(int)e.NewValue}";
            if (Text_Bone_L_Roll_Name.Text == $"{this.FindResource("HandSetting_Thumb1")}")
            {
                // Stores the truncated int for left Thumb1 roll.
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (int)e.NewValue, BoneType.Thumb1, EulerType.Roll, ParamType.Offset);
            }
        }

        /// <summary>
        /// Right roll offset, truncated toward zero.
        /// </summary>
        public void Slider_R_Roll_Offset_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Truncated display.
            Text_R_Roll_Offset.Text = $"{(int)e.NewValue}";
            if (Text_Bone_R_Roll_Name.Text == $"{this.FindResource("HandSetting_Thumb1")}")
            {
                // Stores the truncated int for right Thumb1 roll.
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (int)e.NewValue, BoneType.Thumb1, EulerType.Roll, ParamType.Offset);
            }
        }

        /// <summary>
        /// Left roll balance: truncated percentage text, and the stored value is the slider value
        /// divided by 100.
        /// </summary>
        public void Slider_L_Roll_Balance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The "%" suffix follows the truncated integer.
            Text_L_Roll_Balance.Text = $"{(int)e.NewValue}" + "%";
            if (Text_Bone_L_Roll_Name.Text == $"{this.FindResource("HandSetting_Thumb1")}")
            {
                // A slider at 30 stores 0.3 for left Thumb1 roll.
                _CalibrationManager?.SetDegreeParameter(HandType.Left, (float)e.NewValue/100, BoneType.Thumb1, EulerType.Roll, ParamType.Balance);
            }
        }

        /// <summary>
        /// Right roll balance, converted from percent to a fraction.
        /// </summary>
        public void Slider_R_Roll_Balance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Truncated percentage display.
            Text_R_Roll_Balance.Text = $"{(int)e.NewValue}" + "%";
            if (Text_Bone_R_Roll_Name.Text == $"{this.FindResource("HandSetting_Thumb1")}")
            {
                // Float division by 100 before storing for right Thumb1 roll.
                _CalibrationManager?.SetDegreeParameter(HandType.Right, (float)e.NewValue/100, BoneType.Thumb1, EulerType.Roll, ParamType.Balance);
            }
        }

        /// <summary>
        /// Asks the manager to reset its degree parameters, then reloads the current bone on each
        /// hand so the sliders and text show the reset values.
        /// </summary>
        private void HandSetting_Reset(object sender,RoutedEventArgs e)
        {
            // Must come before Reload; reloading first would display the old values. With no
            // manager yet, ?. skips the reset.
            _CalibrationManager?.ResetDegreeParameter();
            // Hands with no bone chosen (-1) keep their panels as they are. Otherwise the replayed
            // handlers may write the reset values straight back through ValueChanged, after any
            // slider clamping and offset truncation.
            this.Reload();
        }
    }
}
