using AduSkin.Controls.Metro;
using DeviceUI.Control;
using DeviceUILibrary;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Shapes;

#nullable disable
namespace DeviceUI
{
    public partial class DeviceSOCD_1K : UserControl, IDeviceAction, IComponentConnector, IStyleConnector
    {
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.ucDeviceUI = (DeviceSOCD_1K)target;
                    this.ucDeviceUI.Loaded += new RoutedEventHandler(this.ucDeviceUI_Loaded);
                    break;
                case 5:
                    this.txbDeviceUI = (TextBlock)target;
                    break;
                case 6:
                    this.imgUpdateLogo = (Image)target;
                    break;
                case 7:
                    this.txbDeviceVer = (TextBlock)target;
                    break;
                case 8:
                    this.lbShow = (Button)target;
                    this.lbShow.Click += new RoutedEventHandler(this.lbShow_Click);
                    break;
                case 9:
                    this.comPofile = (ComboBox)target;
                    this.comPofile.SelectionChanged += new SelectionChangedEventHandler(this.comPofile_SelectionChanged);
                    this.comPofile.PreviewKeyDown += new KeyEventHandler(this.comPofile_PreviewKeyDown);
                    break;
                case 13:
                    this.btnProfileIn = (Button)target;
                    break;
                case 14:
                    this.btnProfileOut = (Button)target;
                    break;
                case 15:
                    this.tbFunction = (TabControl)target;
                    break;
                case 16:
                    this.tab_function = (TabItem)target;
                    break;
                case 17:
                    this.list_KeyModel = (ListBox)target;
                    this.list_KeyModel.SelectionChanged += new SelectionChangedEventHandler(this.list_KeyModel_SelectionChanged);
                    break;
                case 18:
                    this.lb_1 = (ListBoxItem)target;
                    break;
                case 19:
                    this.lb_2 = (ListBoxItem)target;
                    break;
                case 20:
                    this.rabKeyPanel = (WrapPanel)target;
                    break;
                case 21:
                    this.Key_Esc = (RadioButton)target;
                    this.Key_Esc.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 22:
                    this.Key_1 = (RadioButton)target;
                    this.Key_1.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 23:
                    this.Key_2 = (RadioButton)target;
                    this.Key_2.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 24:
                    this.Key_3 = (RadioButton)target;
                    this.Key_3.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 25:
                    this.Key_4 = (RadioButton)target;
                    this.Key_4.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 26:
                    this.Key_5 = (RadioButton)target;
                    this.Key_5.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 27:
                    this.Key_6 = (RadioButton)target;
                    this.Key_6.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 28:
                    this.Key_7 = (RadioButton)target;
                    this.Key_7.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 29:
                    this.Key_8 = (RadioButton)target;
                    this.Key_8.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 30:
                    this.Key_9 = (RadioButton)target;
                    this.Key_9.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 31:
                    this.Key_0 = (RadioButton)target;
                    this.Key_0.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 32:
                    this.Key_Jin = (RadioButton)target;
                    this.Key_Jin.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 33:
                    this.Key_Deng = (RadioButton)target;
                    this.Key_Deng.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 34:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 35:
                    this.Key_Del = (RadioButton)target;
                    this.Key_Del.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 36:
                    this.Key_Tab = (RadioButton)target;
                    this.Key_Tab.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 37:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 38:
                    this.Key_W = (RadioButton)target;
                    this.Key_W.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 39:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 40:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 41:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 42:
                    this.Key_Y = (RadioButton)target;
                    this.Key_Y.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 43:
                    this.Key_U = (RadioButton)target;
                    this.Key_U.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 44:
                    this.Key_I = (RadioButton)target;
                    this.Key_I.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 45:
                    this.Key_O = (RadioButton)target;
                    this.Key_O.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 46:
                    this.Key_P = (RadioButton)target;
                    this.Key_P.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 47:
                    this.Key_Left = (RadioButton)target;
                    this.Key_Left.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 48:
                    this.Key_Right = (RadioButton)target;
                    this.Key_Right.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 49:
                    this.Key_XG = (RadioButton)target;
                    this.Key_XG.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 50:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 51:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 52:
                    this.Key_A = (RadioButton)target;
                    this.Key_A.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 53:
                    this.Key_S = (RadioButton)target;
                    this.Key_S.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 54:
                    this.Key_D = (RadioButton)target;
                    this.Key_D.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 55:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 56:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 57:
                    this.Key_H = (RadioButton)target;
                    this.Key_H.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 58:
                    this.Key_J = (RadioButton)target;
                    this.Key_J.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 59:
                    this.Key_K = (RadioButton)target;
                    this.Key_K.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 60:
                    this.Key_L = (RadioButton)target;
                    this.Key_L.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 61:
                    this.Key_Dot = (RadioButton)target;
                    this.Key_Dot.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 62:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 63:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 64:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 65:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 66:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 67:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 68:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 69:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 70:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 71:
                    this.Key_N = (RadioButton)target;
                    this.Key_N.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 72:
                    this.Key_M = (RadioButton)target;
                    this.Key_M.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 73:
                    this.Key_XY = (RadioButton)target;
                    this.Key_XY.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 74:
                    this.Key_DY = (RadioButton)target;
                    this.Key_DY.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 75:
                    this.Key_WH = (RadioButton)target;
                    this.Key_WH.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 76:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 77:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 78:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 79:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 80:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 81:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 82:
                    this.Key_Speace = (RadioButton)target;
                    this.Key_Speace.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 83:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 84:
                    this.Key_FN = (RadioButton)target;
                    this.Key_FN.Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 85:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 86:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 87:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 88:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 89:
                    this.rabKey_FN = (WrapPanel)target;
                    break;
                case 90:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 91:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 92:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 93:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 94:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 95:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 96:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 97:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 98:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 99:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 100:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 101:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 102:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 103:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 104:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 105:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 106:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 107:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 108:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 109:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 110:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 111:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 112:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 113:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 114:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 115:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 116:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 117:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 118:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 119:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 120:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 121:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 122:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 123:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 124:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 125:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 126:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 127:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 128:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 129:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 130:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 131:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 132:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 133:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 134:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 135:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 136:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 137:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 138:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 139:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 140:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 141:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 142:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 143:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 144:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 145:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 146:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 147:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 148:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 149:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 150:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 151:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 152:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 153:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 154:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 155:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 156:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 157:
                    ((RadioButton)target).Click += new RoutedEventHandler(this.RadioButton_Click);
                    break;
                case 158:
                    this.tbl_FunctionType = (TextBlock)target;
                    break;
                case 159:
                    this.list_Functon = (ListBox)target;
                    this.list_Functon.SelectionChanged += new SelectionChangedEventHandler(this.list_Functon_SelectionChanged);
                    break;
                case 160:
                    this.lb_Multimedia = (ListBoxItem)target;
                    break;
                case 161:
                    this.lb_MacroItem = (ListBoxItem)target;
                    break;
                case 162:
                    this.lb_KeyBoard = (ListBoxItem)target;
                    break;
                case 163:
                    this.lb_Mouse = (ListBoxItem)target;
                    break;
                case 164:
                    this.lb_Defult = (ListBoxItem)target;
                    break;
                case 165:
                    this.lb_DKS = (ListBoxItem)target;
                    break;
                case 166:
                    this.lb_Light = (ListBoxItem)target;
                    break;
                case 167:
                    this.lb_SOCD = (ListBoxItem)target;
                    break;
                case 168:
                    this.tbl_select = (TextBlock)target;
                    break;
                case 169:
                    this.wpMedia = (WrapPanel)target;
                    break;
                case 170:
                    this.rdo_MediaPlayer = (RadioButton)target;
                    break;
                case 171:
                    this.rdo_PlayPause = (RadioButton)target;
                    break;
                case 172:
                    this.rdo_Previous = (RadioButton)target;
                    break;
                case 173:
                    this.rdo_Next = (RadioButton)target;
                    break;
                case 174:
                    this.rdo_VolUp = (RadioButton)target;
                    break;
                case 175:
                    this.rdo_VolDown = (RadioButton)target;
                    break;
                case 176:
                    this.rdo_Mute = (RadioButton)target;
                    break;
                case 177:
                    this.lb_ApplyMacro = (ListBox)target;
                    this.lb_ApplyMacro.SelectionChanged += new SelectionChangedEventHandler(this.lb_ApplyMacro_SelectionChanged);
                    break;
                case 178:
                    this.rbMacro = (RadioButton)target;
                    break;
                case 179:
                    this.lbMacroName = (Run)target;
                    break;
                case 180:
                    this.lb_Macro = (ListBox)target;
                    break;
                case 181:
                    this.SpKeyCount = (StackPanel)target;
                    break;
                case 182:
                    this.ck1 = (RadioButton)target;
                    break;
                case 183:
                    this.ck2 = (RadioButton)target;
                    break;
                case 184:
                    this.ckRunCoun = (RadioButton)target;
                    break;
                case 185:
                    this.labRunCount = (TextBox)target;
                    break;
                case 186:
                    this.btnStartMacro = (Button)target;
                    this.btnStartMacro.Click += new RoutedEventHandler(this.btnStartMacro_Click);
                    break;
                case 187:
                    this.spKeyBoard = (StackPanel)target;
                    break;
                case 188:
                    this.diyFKey = (WrapPanel)target;
                    break;
                case 189:
                    this.diyKeypad = (WrapPanel)target;
                    break;
                case 190:
                    this.rb105 = (RadioButton)target;
                    break;
                case 191:
                    this.diyKey = (WrapPanel)target;
                    break;
                case 192:
                    this.wpMouse = (WrapPanel)target;
                    break;
                case 193:
                    this.rdo_LeftButton = (RadioButton)target;
                    break;
                case 194:
                    this.rdo_MidButton = (RadioButton)target;
                    break;
                case 195:
                    this.rdo_RightButton = (RadioButton)target;
                    break;
                case 196:
                    this.rdo_Forward = (RadioButton)target;
                    break;
                case 197:
                    this.rdo_Backward = (RadioButton)target;
                    break;
                case 198:
                    this.tab_Defult = (TabItem)target;
                    break;
                case 199:
                    this.rbKeyReset = (RadioButton)target;
                    break;
                case 200:
                    this.tab_DKS = (TabItem)target;
                    break;
                case 201:
                    this.btnDKSHelp = (Button)target;
                    break;
                case 202:
                    this.rbDKS = (RadioButton)target;
                    break;
                case 203:
                    this.btnDKS_Save = (Button)target;
                    this.btnDKS_Save.Click += new RoutedEventHandler(this.btnDKS_Save_Click);
                    break;
                case 204:
                    this.btnDKS1 = (Button)target;
                    this.btnDKS1.Click += new RoutedEventHandler(this.btnDKS1_Click);
                    break;
                case 205:
                    this.dks1 = (DKS)target;
                    break;
                case 206:
                    ((Button)target).Click += new RoutedEventHandler(this.Button_Click_1);
                    break;
                case 207:
                    this.btnDKS2 = (Button)target;
                    this.btnDKS2.Click += new RoutedEventHandler(this.btnDKS1_Click);
                    break;
                case 208:
                    this.dks2 = (DKS)target;
                    break;
                case 209:
                    ((Button)target).Click += new RoutedEventHandler(this.Button_Click_1);
                    break;
                case 210:
                    this.btnDKS3 = (Button)target;
                    this.btnDKS3.Click += new RoutedEventHandler(this.btnDKS1_Click);
                    break;
                case 211:
                    this.dks3 = (DKS)target;
                    break;
                case 212:
                    ((Button)target).Click += new RoutedEventHandler(this.Button_Click_1);
                    break;
                case 213:
                    this.btnDKS4 = (Button)target;
                    this.btnDKS4.Click += new RoutedEventHandler(this.btnDKS1_Click);
                    break;
                case 214:
                    this.dks4 = (DKS)target;
                    break;
                case 215:
                    ((Button)target).Click += new RoutedEventHandler(this.Button_Click_1);
                    break;
                case 216:
                    this.dksEnabled = (Border)target;
                    break;
                case 217:
                    this.wpLight = (WrapPanel)target;
                    break;
                case 218:
                    this.rdo_LightInc = (RadioButton)target;
                    break;
                case 219:
                    this.rdo_LightDec = (RadioButton)target;
                    break;
                case 220:
                    this.rdo_SpeedInc = (RadioButton)target;
                    break;
                case 221:
                    this.rdo_SpeedDec = (RadioButton)target;
                    break;
                case 222:
                    this.rdo_LightMode = (RadioButton)target;
                    break;
                case 223:
                    this.rdo_LightColor = (RadioButton)target;
                    break;
                case 224:
                    this.wpSOCD = (WrapPanel)target;
                    break;
                case 225:
                    this.Btn_SOCD1 = (Button)target;
                    break;
                case 226:
                    this.Btn_SOCD2 = (Button)target;
                    break;
                case 227:
                    this.btnDIYReset = (Button)target;
                    this.btnDIYReset.Click += new RoutedEventHandler(this.btnDIYReset_Click);
                    break;
                case 228:
                    this.spKeyBoard1 = (StackPanel)target;
                    break;
                case 229:
                    this.tb_Function = (TabControl)target;
                    break;
                case 230:
                    this.tab_socd = (TabItem)target;
                    break;
                case 231:
                    this.btnSOCDReset = (Button)target;
                    this.btnSOCDReset.Click += new RoutedEventHandler(this.btnSOCDReset_Click);
                    break;
                case 232:
                    this.msSOCD = (MetroSwitch)target;
                    ((ButtonBase)this.msSOCD).Click += new RoutedEventHandler(this.msSOCD_Click);
                    break;
                case 233:
                    this.tbk_select = (TextBlock)target;
                    break;
                case 234:
                    this.lbk_key1 = (TextBlock)target;
                    break;
                case 235:
                    this.btnSOCD1 = (Button)target;
                    break;
                case 236:
                    this.lbk_key2 = (TextBlock)target;
                    break;
                case 237:
                    this.btnSOCD2 = (Button)target;
                    break;
                case 238:
                    this.lb_socdtitle = (TextBlock)target;
                    break;
                case 239:
                    this.btnsocdedit = (Button)target;
                    this.btnsocdedit.Click += new RoutedEventHandler(this.btnsocdedit_Click);
                    break;
                case 240:
                    this.btnsocdCacel = (Button)target;
                    this.btnsocdCacel.Click += new RoutedEventHandler(this.btnsocdCacel_Click);
                    break;
                case 241:
                    this.btnSocdSetting = (Button)target;
                    this.btnSocdSetting.Click += new RoutedEventHandler(this.btnSocdSetting_Click);
                    break;
                case 242:
                    this.ckSOCD = (WrapPanel)target;
                    break;
                case 243:
                    this.SOCD_Esc = (CheckBox)target;
                    break;
                case 244:
                    this.SOCD_1 = (CheckBox)target;
                    break;
                case 245:
                    this.SOCD_2 = (CheckBox)target;
                    break;
                case 246:
                    this.SOCD_3 = (CheckBox)target;
                    break;
                case 247:
                    this.SOCD_4 = (CheckBox)target;
                    break;
                case 248:
                    this.SOCD_5 = (CheckBox)target;
                    break;
                case 249:
                    this.SOCD_6 = (CheckBox)target;
                    break;
                case 250:
                    this.SOCD_7 = (CheckBox)target;
                    break;
                case 251:
                    this.SOCD_8 = (CheckBox)target;
                    break;
                case 252:
                    this.SOCD_9 = (CheckBox)target;
                    break;
                case 253:
                    this.SOCD_0 = (CheckBox)target;
                    break;
                case 254:
                    this.SOCD_Jin = (CheckBox)target;
                    break;
                case 255:
                    this.SOCD_Deng = (CheckBox)target;
                    break;
                case 256:
                    this.SOCD_Del = (CheckBox)target;
                    break;
                case 257:
                    this.SOCD_Tab = (CheckBox)target;
                    break;
                case 258:
                    this.SOCD_W = (CheckBox)target;
                    break;
                case 259:
                    this.SOCD_Y = (CheckBox)target;
                    break;
                case 260:
                    this.SOCD_U = (CheckBox)target;
                    break;
                case 261:
                    this.SOCD_I = (CheckBox)target;
                    break;
                case 262:
                    this.SOCD_O = (CheckBox)target;
                    break;
                case 263:
                    this.SOCD_P = (CheckBox)target;
                    break;
                case 264:
                    this.SOCD_Left = (CheckBox)target;
                    break;
                case 265:
                    this.SOCD_Right = (CheckBox)target;
                    break;
                case 266:
                    this.SOCD_XG = (CheckBox)target;
                    break;
                case 267:
                    this.SOCD_A = (CheckBox)target;
                    break;
                case 268:
                    this.SOCD_S = (CheckBox)target;
                    break;
                case 269:
                    this.SOCD_D = (CheckBox)target;
                    break;
                case 270:
                    this.SOCD_H = (CheckBox)target;
                    break;
                case 271:
                    this.SOCD_J = (CheckBox)target;
                    break;
                case 272:
                    this.SOCD_K = (CheckBox)target;
                    break;
                case 273:
                    this.SOCD_L = (CheckBox)target;
                    break;
                case 274:
                    this.SOCD_Dot = (CheckBox)target;
                    break;
                case 275:
                    this.SOCD_N = (CheckBox)target;
                    break;
                case 276:
                    this.SOCD_M = (CheckBox)target;
                    break;
                case 277:
                    this.SOCD_XY = (CheckBox)target;
                    break;
                case 278:
                    this.SOCD_DY = (CheckBox)target;
                    break;
                case 279:
                    this.SOCD_WH = (CheckBox)target;
                    break;
                case 280:
                    this.SOCD_Speace = (CheckBox)target;
                    break;
                case 281:
                    this.SOCD_FN = (CheckBox)target;
                    break;
                case 282:
                    this.tab_lighs = (TabItem)target;
                    break;
                case 283:
                    this.lightKey = (WrapPanel)target;
                    break;
                case 284:
                    this.ckSwitchLight2 = (CheckBox)target;
                    this.ckSwitchLight2.Click += new RoutedEventHandler(this.ckSwitchLight_Click);
                    break;
                case 285:
                    this.tbl_LightType = (TextBlock)target;
                    break;
                case 286:
                    this.ckSwitchLight = (CheckBox)target;
                    this.ckSwitchLight.Click += new RoutedEventHandler(this.ckSwitchLight_Click);
                    break;
                case 287:
                    this.comLightEff = (ListBox)target;
                    this.comLightEff.SelectionChanged += new SelectionChangedEventHandler(this.comLightEff_SelectionChanged_1);
                    break;
                case 288:
                    this.lb_SpectralCycle = (ListBoxItem)target;
                    break;
                case 289:
                    this.lb_AlwaysOn = (ListBoxItem)target;
                    break;
                case 290:
                    this.lb_Magnetic = (ListBoxItem)target;
                    break;
                case 291:
                    this.tbl_Setlight = (TextBlock)target;
                    break;
                case 292:
                    this.tbl_Speed = (TextBlock)target;
                    break;
                case 293:
                    this.btnSpeed = (Button)target;
                    break;
                case 294:
                    this.tbl_Brightness = (TextBlock)target;
                    break;
                case 295:
                    this.btnBrightness = (Button)target;
                    break;
                case 296:
                    this.SpRGB = (Canvas)target;
                    break;
                case 297:
                    this.ii = (Image)target;
                    this.ii.MouseLeftButtonDown += new MouseButtonEventHandler(this.ii_MouseLeftButtonDown);
                    break;
                case 298:
                    this.thumb1 = (Thumb)target;
                    this.thumb1.DragDelta += new DragDeltaEventHandler(this.DragDelta);
                    this.thumb1.PreviewMouseUp += new MouseButtonEventHandler(this.thumb1_PreviewMouseUp);
                    break;
                case 299:
                    this.BrightnessCanvas = (Canvas)target;
                    break;
                case 300:
                    this.BrightnessBar = (Rectangle)target;
                    this.BrightnessBar.MouseLeftButtonDown += new MouseButtonEventHandler(this.ColorBrightBar_MouseDown);
                    break;
                case 301:
                    this.BrightnessThumb = (Thumb)target;
                    this.BrightnessThumb.DragDelta += new DragDeltaEventHandler(this.BrightnessThumb_DragDelta);
                    this.BrightnessThumb.PreviewMouseUp += new MouseButtonEventHandler(this.thumb1_PreviewMouseUp);
                    break;
                case 302:
                    this.txt1 = (TextBox)target;
                    this.txt1.TextChanged += new TextChangedEventHandler(this.RGBTestChanged);
                    this.txt1.PreviewTextInput += new TextCompositionEventHandler(this.NumberValidationTextBox);
                    break;
                case 303:
                    this.txt2 = (TextBox)target;
                    this.txt2.TextChanged += new TextChangedEventHandler(this.RGBTestChanged);
                    this.txt2.PreviewTextInput += new TextCompositionEventHandler(this.NumberValidationTextBox);
                    break;
                case 304:
                    this.txt3 = (TextBox)target;
                    this.txt3.TextChanged += new TextChangedEventHandler(this.RGBTestChanged);
                    this.txt3.PreviewTextInput += new TextCompositionEventHandler(this.NumberValidationTextBox);
                    break;
                case 305:
                    this.c1 = (RadioButton)target;
                    break;
                case 306:
                    this.c2 = (RadioButton)target;
                    break;
                case 307:
                    this.c3 = (RadioButton)target;
                    break;
                case 308:
                    this.c4 = (RadioButton)target;
                    break;
                case 309:
                    this.c5 = (RadioButton)target;
                    break;
                case 310:
                    this.c6 = (RadioButton)target;
                    break;
                case 311:
                    this.c7 = (RadioButton)target;
                    break;
                case 312:
                    this.sldLightSpeed = (Slider)target;
                    this.sldLightSpeed.PreviewMouseUp += new MouseButtonEventHandler(this.sldLightSpeed_PreviewMouseUp);
                    break;
                case 313:
                    this.sldLightBrighines = (Slider)target;
                    this.sldLightBrighines.PreviewMouseUp += new MouseButtonEventHandler(this.sldLightBrighines_PreviewMouseUp);
                    break;
                case 314:
                    this.btnLightReset = (Button)target;
                    this.btnLightReset.Click += new RoutedEventHandler(this.btnLightReset_Click);
                    break;
                case 315:
                    this.tab_Advanced = (TabItem)target;
                    break;
                case 316:
                    this.labPresets = (TextBlock)target;
                    break;
                case 317:
                    this.btnKeyGame = (Button)target;
                    this.btnKeyGame.Click += new RoutedEventHandler(this.btnKeyGame_Click);
                    break;
                case 318:
                    this.btnKeyOffice = (Button)target;
                    this.btnKeyOffice.Click += new RoutedEventHandler(this.btnKeyOffice_Click);
                    break;
                case 319:
                    ((Border)target).MouseDown += new MouseButtonEventHandler(this.Grid_MouseDown);
                    break;
                case 320:
                    this.ckWPSetting = (WrapPanel)target;
                    break;
                case 321:
                    this.stpKeyDown = (StackPanel)target;
                    break;
                case 322:
                    this.bordRTKeyDown = (Border)target;
                    break;
                case 323:
                    this.tbk_setting = (TextBlock)target;
                    break;
                case 324:
                    this.tbk_Tips1 = (TextBlock)target;
                    break;
                case 325:
                    this.cbRTKey = (Slider)target;
                    this.cbRTKey.MouseEnter += new MouseEventHandler(this.cbBreakDistance_MouseEnter);
                    this.cbRTKey.MouseLeave += new MouseEventHandler(this.cbBreakDistance_MouseLeave);
                    this.cbRTKey.PreviewMouseUp += new MouseButtonEventHandler(this.cbBreakDistance_PreviewMouseUp);
                    break;
                case 326:
                    this.BordRT_High = (Border)target;
                    break;
                case 327:
                    this.lbRT_Heightdown = (TextBlock)target;
                    break;
                case 328:
                    this.BordRT_Low = (Border)target;
                    break;
                case 329:
                    this.lbRT_Lowdown = (TextBlock)target;
                    break;
                case 330:
                    this.btnRTReset = (Button)target;
                    break;
                case 331:
                    this.msRTSwitch = (MetroSwitch)target;
                    ((ButtonBase)this.msRTSwitch).Click += new RoutedEventHandler(this.msRTSwitch_Click);
                    break;
                case 332:
                    this.tbk_tips2 = (TextBlock)target;
                    break;
                case 333:
                    this.tbk_anxia = (TextBlock)target;
                    break;
                case 334:
                    this.cbMakeDistance = (Slider)target;
                    this.cbMakeDistance.MouseEnter += new MouseEventHandler(this.cbMakeDistance_MouseEnter_1);
                    this.cbMakeDistance.MouseLeave += new MouseEventHandler(this.cbBreakDistance_MouseLeave);
                    this.cbMakeDistance.PreviewMouseUp += new MouseButtonEventHandler(this.cbMakeDistance_PreviewMouseUp_1);
                    break;
                case 335:
                    this.tbk_taiqi = (TextBlock)target;
                    break;
                case 336:
                    this.cbBreakDistance = (Slider)target;
                    this.cbBreakDistance.MouseEnter += new MouseEventHandler(this.cbBreakDistance_MouseEnter_1);
                    this.cbBreakDistance.MouseLeave += new MouseEventHandler(this.cbBreakDistance_MouseLeave);
                    this.cbBreakDistance.PreviewMouseUp += new MouseButtonEventHandler(this.cbBreakDistance_PreviewMouseUp_1);
                    break;
                case 337:
                    this.LowTime_Flag = (CheckBox)target;
                    this.LowTime_Flag.Click += new RoutedEventHandler(this.LowTime_Flag_Click);
                    this.LowTime_Flag.Unchecked += new RoutedEventHandler(this.LowTime_Flag_Unchecked);
                    this.LowTime_Flag.Checked += new RoutedEventHandler(this.LowTime_Flag_Checked);
                    break;
                case 338:
                    this.ckSetting = (CheckBox)target;
                    this.ckSetting.Click += new RoutedEventHandler(this.ckSetting_Click);
                    break;
                case 339:
                    this.btnKeyReset = (Button)target;
                    this.btnKeyReset.Click += new RoutedEventHandler(this.btnallnocheck_Click);
                    break;
                default:
                    this._contentLoaded = true;
                    break;
            }
        }
    }
}
