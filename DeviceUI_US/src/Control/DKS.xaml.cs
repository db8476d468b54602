/*
 * A four-stage selector made of buttons x, x1, x2 and x3 on a canvas. Clicking a stage toggles its
 * Tag between "0" and "1". Dragging a selected stage stretches its width toward the next selected
 * stage. Releasing it snaps the width to 20, 80, 160 or 240. calcValue encodes the selected stages
 * and their widths into the 16-bit value field, and Setting does the reverse, laying out Tags,
 * widths and z-order from a status code. dragButton is the state the mouse handlers share: set
 * when a click selects a stage, read on move and release, and cleared when a click deselects one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


       
namespace DeviceUI.Control
{
    /// <summary>
    /// DKS.xaml 的互動邏輯
    /// </summary>            
    public partial class DKS : System.Windows.Controls.UserControl
    {    
        public int Value = 0;
      /// <summary>
      /// The stage being resized. A selecting click sets it and a deselecting click clears it;
      /// release leaves it alone, so the same button stays the target for later moves while the
      /// left button is held.
      /// </summary>
      private ButtonEx dragButton = null;
        /// <summary>
        /// The four stages in the fixed order x, x1, x2, x3. calcValue relies on x coming first,
        /// and getRightLimit returns the first qualifying stage in this order.
        /// </summary>
        List<ButtonEx> stageButtons = new List<ButtonEx>();
        /// <summary>
        /// The encoded stage state. calcValue rebuilds it from the stages, and most Setting
        /// branches copy the status code into it directly.
        /// </summary>
        public UInt16 value = 0;
        public DKS()
        {
            InitializeComponent();
            // The order of these Adds is the order in which every loop over stageButtons walks the
            // stages.
            stageButtons.Add(x);
            stageButtons.Add(x1);
            stageButtons.Add(x2);
            stageButtons.Add(x3);
        }

        /// <summary>
        /// While the left button is held, lets the cursor set the width of the selected drag
        /// target, measured from that button's own left edge.
        /// </summary>
        private void G_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Both checks are needed. dragButton is null after a deselecting click, and
                // defaultDKS can set its Tag back to "0" without clearing it, so a reset stage
                // cannot be stretched.
                if(dragButton!=null)
                if (dragButton.Tag.ToString() == "1")
                {
                    Point p = e.GetPosition(dragButton);
                    // A cursor at or left of 20 px changes nothing, so dragging never shrinks a
                    // stage below its collapsed size; the width keeps its last value instead.
                    if (p.X > 20)
                    {
                        // Each stage's bound is the right limit less 80 for every stage before it
                        // (0, 80, 160 or 240). For example, dragging x1 with no later stage
                        // selected gives 260 - 80 = 180, so the width follows p.X while 20 < p.X <
                        // 180 and otherwise stays where it was.
                        if ((dragButton.Name == "x") && ((p.X > 0) && (p.X < (getRightLimit()))))
                        {
                            dragButton.Width = p.X;
                        }
                        if ((dragButton.Name == "x1") && ((p.X > 0) && p.X < (getRightLimit() - 80)))
                        {
                            dragButton.Width = p.X;
                        }
                        if ((dragButton.Name == "x2") && ((p.X > 0) && p.X < (getRightLimit() - 80-80)))
                        {
                            dragButton.Width = p.X;
                        }
                        if ((dragButton.Name == "x3") && ((p.X > 0) && p.X < (getRightLimit() - 80 - 80-80) ))
                        {
                            dragButton.Width = p.X;
                        }
                    }
                }
               
            }
        }

        /// <summary>
        /// Returns the Canvas.Left of the first selected button in a later Grid.Column, or the 260
        /// px canvas width if there is none. The Grid.Column values set in the XAML give the order
        /// even though the panel is a Canvas. dragButton must be non-null here.
        /// </summary>
        private double getRightLimit()
        {
            double len = 260;
            for (int i = 0; i < stageButtons.Count; i++)
            { 
                // Skips the dragged button itself and every unselected stage, so collapsed stages
                // never block growth. If both x2 and x3 qualify, x2 wins because it comes first in
                // stageButtons and the loop stops there.
                if((dragButton.Name!=stageButtons[i].Name)&&(Grid.GetColumn(stageButtons[i]) > Grid.GetColumn(dragButton))&&(stageButtons[i].Tag.ToString()=="1"))
                {
                    len = Canvas.GetLeft(stageButtons[i]);
                    break;
                }
            }
            return len;
        }
        
        /// <summary>
        /// On release, snaps the dragged width to a stage boundary: up to 50 becomes 20, 50–140
        /// becomes 80, 140–200 becomes 160, and 200 or more becomes 240. x3 has no branch, so its
        /// width is never snapped.
        /// </summary>
        private void G_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only a selected drag target is snapped. dragButton is not cleared here.
            if(dragButton!=null)
            if (dragButton.Tag.ToString() == "1")
            {
                     if (dragButton.Name == "x")
                     {
                         Point p = e.GetPosition(x1);
                         if (p.X < p.X + 20)
                         {
                             if (dragButton.Width <= 50)
                             {
                                 dragButton.Width = 20;
                             }
                             else
                             {
                                 // The two middle ranges both give 80, so any width above 50 and
                                 // below 140 snaps to 80. For example, 120 becomes 80 and 170
                                 // becomes 160.
                                 if ((dragButton.Width > 50) && (dragButton.Width < 100))
                                 {
                                     dragButton.Width = 80;
                                 }
                                 else if ((dragButton.Width >= 100) && (dragButton.Width < 140))
                                 {
                                     dragButton.Width = 80;
                                 }
                                 else if ((dragButton.Width >= 140) && (dragButton.Width < 200))
                                 {
                                     dragButton.Width = 160;
                                     
                                 }      
                                     // This check sits outside the chain above, but only widths of
                                     // 200 or more reach it unchanged, because every earlier
                                     // branch leaves a width below 200. For example, 230 becomes
                                     // 240.
                                     if(dragButton.Width>=200)
                                     {
                                         dragButton.Width = 240;
                                     }
                             }
                         }

                     }
                     // x1 uses the same thresholds as x. A released x1 at 215 therefore snaps to
                     // 240, a width that calcValue gives no weight for x1.
                     if (dragButton.Name == "x1")
                     {
                         Point p = e.GetPosition(x2);
                         if (p.X < p.X + 20)
                         {
                             if (dragButton.Width <= 50)
                             {
                                 dragButton.Width = 20;
                             }
                             else
                             {
                                 if ((dragButton.Width > 50) && (dragButton.Width < 100))
                                 {
                                     dragButton.Width = 80;
                                 }
                                 else if ((dragButton.Width >= 100) && (dragButton.Width < 140))
                                 {
                                     dragButton.Width = 80;
                                 }
                                 else if ((dragButton.Width >= 140) && (dragButton.Width < 200))
                                 {
                                     dragButton.Width = 160;
                                 }
                                 if (dragButton.Width >= 200)
                                 {
                                     dragButton.Width = 240;
                                 }
                             }
                         }

                     }
                     // x3 matches none of the three name checks, so its dragged width stays as
                     // released, and calcValue counts it only when that width is exactly 20.
                     if (dragButton.Name == "x2")
                     {
                         Point p = e.GetPosition(x3);
                         if (p.X < p.X + 20)
                         {
                             if (dragButton.Width <= 50)
                             {
                                 dragButton.Width = 20;
                             }
                             else
                             {
                                 if ((dragButton.Width > 50) && (dragButton.Width < 100))
                                 {
                                     dragButton.Width = 80;
                                 }
                                 else if ((dragButton.Width >= 100) && (dragButton.Width < 140))
                                 {
                                     dragButton.Width = 80;
                                 }
                                 else if ((dragButton.Width >= 140) && (dragButton.Width < 200))
                                 {
                                     dragButton.Width = 160;
                                 }
                                 if (dragButton.Width >= 200)
                                 {
                                     dragButton.Width = 240;
                                 }
                             }
                         }

                     }
         }
             
        }
        /// <summary>
        /// Rebuilds value from zero. Each selected stage adds its own hex Value when collapsed at
        /// 20, or a fixed amount for the wider widths it supports. Any other width, and any
        /// unselected stage, adds nothing.
        /// </summary>
        public void calcValue()
        {
            value = 0;
            foreach (ButtonEx s in stageButtons)
            {
                if (s.Name == "x")
                {
                    // s.Value is read as a hexadecimal string, and Convert throws FormatException
                    // when it is not one.
                    if ((s.Tag.ToString() == "1") && (s.Width == 20))
                    {
                        value += Convert.ToUInt16(s.Value, 16);
                    }
                    // x's wide widths assign rather than add. Nothing is lost only because x is
                    // first in stageButtons and value was just zeroed.
                    if ((s.Tag.ToString() == "1") && (s.Width == 80))
                    {
                        value = 3;
                    }
                    if ((s.Tag.ToString() == "1") && (s.Width == 160))
                    {
                        value = 0b00011111;
                    }
                    // Width 240 gives 0xff = 255, which matches Setting(255), the branch that
                    // widens x to 240 and selects nothing else.
                    if ((s.Tag.ToString() == "1") && (s.Width == 240))
                    {
                        value = 0xff;
                    }
                }
                if (s.Name == "x1")
                {
                    if ((s.Tag.ToString() == "1") && (s.Width == 20))
                    {
                        value += Convert.ToUInt16(s.Value, 16);
                    }
                    // x1 adds 24 at width 80 and 504 at width 160. These match Setting(24) and
                    // Setting(504), which lay out exactly those widths.
                    if ((s.Tag.ToString() == "1") && (s.Width == 80))
                    {
                        value += 24;
                    }
                    if ((s.Tag.ToString() == "1") && (s.Width == 160))
                    {
                        value += 504;
                    }
                }
                if (s.Name == "x2")
                {
                    if ((s.Tag.ToString() == "1") && (s.Width == 20))
                    {
                        value += Convert.ToUInt16(s.Value, 16);
                    }
                    // For example, x at 160 gives 31 and x2 at 80 adds 192, for a total of 223,
                    // the code that Setting(223) lays out.
                    if ((s.Tag.ToString() == "1") && (s.Width == 80))
                    {
                        value += 192;
                    }
                }
                if (s.Name == "x3")
                {
                    // x3 has no wide case, so only its collapsed Value can count.
                    if ((s.Tag.ToString() == "1") && (s.Width == 20))
                    {
                        value += Convert.ToUInt16(s.Value, 16);
                    }        
                }
                
            }
        }
        /// <summary>
        /// Collapses and deselects all four stages. Z-order, value and dragButton are left as they
        /// are, so value holds its last result until calcValue or Setting runs.
        /// </summary>
        public void defaultDKS()
        {
            for (int i = 0; i < stageButtons.Count; i++)
            {
                stageButtons[i].Width = 20;//設定初始值
                stageButtons[i].Tag = "0";
            }
        }

        /// <summary>
        /// Lays out the stages for a status code. Each branch selects stages (Tag "1"), widens some
        /// to 80, 160 or 240, and raises some widened ones to z-index 1 so they draw over stages
        /// left at 0. No branch deselects or narrows, so an earlier layout survives unless
        /// defaultDKS runs first, and an unknown code changes nothing. For codes built only from
        /// widened stages, the code equals what calcValue rebuilds: 31 widens x to 160, and
        /// calcValue gives 0b00011111 = 31.
        /// </summary>
        public void Setting(int status)
        {
            // The branches from here through 1016, plus 24 further down, do not assign value, so
            // it keeps its earlier contents.
            if (status == 576)//高位 
            {
                x2.Tag = "1"; x3.Tag = "1";
            }
            else if (status == 584)//高位
            {
                x1.Tag = "1"; x2.Tag = "1"; x3.Tag = "1";
            }
            else if (status == 520)//高位
            {
                x1.Tag = "1"; x3.Tag = "1";
            }
            else if (status == 543)
            {
                x.Width = 160; x.Tag = "1"; x3.Tag = "1";Panel.SetZIndex(x, 1);
            }
            else if (status == 515)
            {
                x.Width = 80; x.Tag = "1"; x3.Tag = "1"; Panel.SetZIndex(x, 1);
            }
            else if (status == 536)
            {
                x1.Width = 80; x1.Tag = "1"; x3.Tag = "1"; Panel.SetZIndex(x1, 1);
            }
            else if (status == 728)//高位 
            {
                x1.Width = 80;
                x2.Width = 80;
                x1.Tag = "1"; x2.Tag = "1"; x3.Tag = "1"; Panel.SetZIndex(x1, 1);
            }
            else if (status == 600)//高位 
            {
                x1.Width = 80;
                x1.Tag = "1"; x2.Tag = "1"; x3.Tag = "1";Panel.SetZIndex(x1, 1);
            }
            else if (status == 88)//高位 
            {
                x1.Width = 80;
                x1.Tag = "1"; x2.Tag = "1";Panel.SetZIndex(x1, 1);
            }
            else if (status == 1016)
            {
                x1.Width = 160; x1.Tag = "1"; x3.Tag = "1"; Panel.SetZIndex(x1, 1);
            }
            else if (status == 513)//低位
            {
                // From here on, most branches copy the status straight into value, so value
                // matches the code without a call to calcValue.
                value = (UInt16)status;
                x.Tag = "1"; x3.Tag = "1";
            }
            else if (status == 705)//低位
            {
                value = (UInt16)status;
                x.Tag = "1"; x2.Tag = "1";
                x2.Width = 80;
                x3.Tag = "1";
            }
            else if (status == 193)//低位
            {
                value = (UInt16)status;
                x.Tag = "1"; x2.Tag = "1";
                x2.Width = 80;
            }
            // A new if chain starts here. Since status equals at most one code, still only one
            // branch runs.
            if (status == 195)//低位
            {
                value = (UInt16)status;
                x.Tag = "1"; x.Width = 80;x2.Tag = "1";
                x2.Width = 80;
            }
            else if (status == 601)//低位
            {
                value = (UInt16)status;
                x.Tag = "1"; x1.Width = 80; x1.Tag = "1"; x2.Tag = "1"; x3.Tag = "1";
            }
            else if (status == 89)//低位
            {
                value = (UInt16)status;
                x.Tag = "1"; x1.Width = 80; x1.Tag = "1"; x2.Tag = "1"; 
            }
            else if (status==217)//低位
            {
                value = (UInt16)status;
                x.Tag = "1";x1.Width = 80;x1.Tag = "1"; x2.Tag = "1";x2.Width = 80;
            }
            else if (status == 729)//低位
            {
                value = (UInt16)status;
                x.Tag = "1"; x1.Width = 80; x1.Tag = "1"; x2.Tag = "1"; x2.Width = 80;x3.Tag = "1";
            }
            else if(status==715)//低位
            {
                value = (UInt16)status;
                x.Width = 80; x.Tag = "1"; x1.Tag = "1"; x2.Tag = "1"; x2.Width = 80; x3.Tag = "1";
            }
            else if (status == 713)//低位
            {
                value = (UInt16)status;
                x.Tag = "1"; x1.Tag = "1"; x2.Tag = "1"; x2.Width = 80;  x3.Tag = "1";
            }
            else if (status == 201)//低位
            {
                value = (UInt16)status;
                x.Tag = "1" ; x1.Tag = "1"; x2.Tag = "1"; x2.Width = 80;
            }
            else if (status == 25)//低位
            {
                value = (UInt16)status;
                x.Tag = "1"; x1.Width = 80; x1.Tag = "1" ;
            }
            else if (status == 707)//低位
            {
                value = (UInt16)status;
                x.Width = 80;x.Tag = "1" ;  x2.Width = 80; x2.Tag = "1";  x3.Tag = "1";
            }
            else if (status == 704)//低位
            {
                value = (UInt16)status;
                x2.Width = 80; x2.Tag = "1"; x3.Tag = "1";
            }
            else if (status == 192)//低位
            {
                value = (UInt16)status;
                 x2.Width = 80; x2.Tag = "1";
            }
            else if (status == 521)//低位
            {
                value = (UInt16)status;
                x.Tag = "1"; x1.Tag = "1"; x3.Tag = "1"; 
            }
            else if (status == 1017)
            {
                value = (UInt16)status;
                Panel.SetZIndex(x1, 1);
                x.Tag = "1";
                x1.Width = 160; x1.Tag = "1"; x3.Tag = "1";
            }
            else if (status == 1019)
            {
                value = (UInt16)status;
                Panel.SetZIndex(x1, 1);
                x.Width = 80; x.Tag = "1"; x1.Width = 160; x1.Tag = "1"; x3.Tag = "1";
            }
            else if (status == 505)
            {
                value = (UInt16)status;
                Panel.SetZIndex(x1, 1);
                x.Tag = "1"; x1.Width = 160;  x1.Tag = "1"; 
            }
            else if (status == 507)
            {
                value = (UInt16)status;
                Panel.SetZIndex(x1, 1);
                x.Width = 80; x.Tag = "1"; x1.Width = 160; x1.Tag = "1"; 
            }
            else if (status == 539)
            {
                value = (UInt16)status;
                x.Width = 80; x.Tag = "1"; x1.Width = 80; x1.Tag = "1"; x3.Tag = "1";
            }
            else if (status == 767)
            {
                value = (UInt16)status;
                Panel.SetZIndex(x, 1);
                x.Width = 240; x.Tag = "1"; x3.Tag = "1";
            }
            else if (status == 95)
            {
                value = (UInt16)status;
                Panel.SetZIndex(x, 1);
                x.Width = 160;
                x.Tag = "1";x2.Tag = "1";
            }
            else if (status == 255)
            {
                value = (UInt16)status;
                Panel.SetZIndex(x, 1);
                // 255 widens x to 240 and explicitly sets x1, x2 and x3 to z-index 0, so x draws
                // above all of them.
                x.Width = 240; x.Tag = "1";Panel.SetZIndex(x1, 0);
                Panel.SetZIndex(x2, 0);
                Panel.SetZIndex(x3, 0);
            }
            else if (status == 31)
            {
                value = (UInt16)status;
                Panel.SetZIndex(x, 1);
                x.Width = 160; x.Tag = "1"; 
            }
            else if (status == 11)
            {
                value = (UInt16)status;
                x.Width = 80; x.Tag = "1"; x1.Tag = "1";
            }
            else if (status == 24)
            {
                x1.Width = 80; x1.Tag = "1";
            }
            else if (status == 3)
            {
                value = (UInt16)status;
                x.Width = 80; x.Tag = "1"; 
            }
            else if (status == 1)//低位
            {
                value = (UInt16)status;
                x.Tag = "1";
            }
            else if (status == 8)//低位
            {
                 value = (UInt16)status;
                x1.Tag = "1";
            }
            else if (status == 64)//低位
            {
                value = (UInt16)status;
                x2.Tag = "1";
            }
            else if (status == 512)//低位
            {
                value = (UInt16)status;
                x3.Tag = "1";
            }
            else if (status == 9)//低位
            {
                value = (UInt16)status;
                x.Tag = "1"; x1.Tag = "1";
            }
            else if (status == 75)//低位
            {
                value = (UInt16)status;
                x.Tag = "1"; x.Width = 80; x1.Tag = "1"; x2.Tag = "1";
            }
            else if (status == 73)//低位
            {
                value = (UInt16)status;
                x.Tag = "1";  x1.Tag = "1"; x2.Tag = "1";
            }
            else if (status == 585)//低位
            {
                value = (UInt16)status;
                x.Tag = "1";  x1.Tag = "1"; x2.Tag = "1"; x3.Tag = "1";
            }
            else if (status == 587)//低位
            {
                value = (UInt16)status;
                x.Width = 80; x.Tag = "1"; x1.Tag = "1"; x2.Tag = "1"; x3.Tag = "1";
            }
            else if (status == 603)//低位
            {
                value = (UInt16)status;
                x.Width = 80; x1.Width = 80; x.Tag = "1"; x1.Tag = "1"; x2.Tag = "1"; x3.Tag = "1";
            }
            else if (status == 731)//低位
            {
                value = (UInt16)status;
                x.Width = 80; x1.Width = 80;x2.Width = 80;
                x.Tag = "1"; x1.Tag = "1"; x2.Tag = "1"; x3.Tag = "1";
            }
            else if (status == 27)//低位
            {
                value = (UInt16)status;
                x.Tag = "1"; x.Width = 80;
                x1.Tag = "1"; x1.Width = 80;
            }
            else if (status == 65)
            {
                value = (UInt16)status;
                x.Tag = "1"; x2.Tag = "1";
            }
            else if (status == 67)
            {
                value = (UInt16)status;
                x.Width = 80; x.Tag = "1"; x2.Tag = "1";
            }
            else if (status == 72)
            {
                value = (UInt16)status;
                x1.Tag = "1"; x2.Tag = "1";
            }
            else if (status == 91)
            {
                value = (UInt16)status;
                x.Width = 80; x.Tag = "1"; x1.Width = 80; x1.Tag = "1"; x2.Tag = "1";
            }
            else if (status == 200)
            {
                value = (UInt16)status;
                x1.Tag = "1"; x2.Width = 80; x2.Tag = "1";
            }
            else if (status == 203)
            {
                value = (UInt16)status;
                x.Width = 80; x.Tag = "1"; x1.Tag = "1"; x2.Width = 80; x2.Tag = "1";
            }
            else if (status == 216)
            {
                value = (UInt16)status;
                x1.Width = 80; x1.Tag = "1"; x2.Width = 80; x2.Tag = "1";
            }
            else if (status == 219)
            {
                value = (UInt16)status;
                x.Width = 80; x.Tag = "1"; x1.Width = 80; x1.Tag = "1"; x2.Width = 80; x2.Tag = "1";
            }
            else if (status == 223)
            {
                value = (UInt16)status;
                x.Width = 160; x.Tag = "1"; x2.Width = 80; x2.Tag = "1"; Panel.SetZIndex(x, 1);
            }
            else if (status == 504)
            {
                value = (UInt16)status;
                x1.Width = 160; x1.Tag = "1"; Panel.SetZIndex(x1, 1);
            }
            else if (status == 523)
            {
                value = (UInt16)status;
                x.Width = 80; x.Tag = "1"; x1.Tag = "1"; x3.Tag = "1";
            }
            else if (status == 537)
            {
                value = (UInt16)status;
                x.Tag = "1"; x1.Width = 80; x1.Tag = "1"; x3.Tag = "1";
            }
            else if (status == 577)
            {
                value = (UInt16)status;
                x.Tag = "1"; x2.Tag = "1"; x3.Tag = "1";
            }
            else if (status == 579)
            {
                value = (UInt16)status;
                x.Width = 80; x.Tag = "1"; x2.Tag = "1"; x3.Tag = "1";
            }
            else if (status == 607)
            {
                value = (UInt16)status;
                x.Width = 160; x.Tag = "1"; x2.Tag = "1"; x3.Tag = "1"; Panel.SetZIndex(x, 1);
            }
            else if (status == 712)
            {
                value = (UInt16)status;
                x1.Tag = "1"; x2.Width = 80; x2.Tag = "1"; x3.Tag = "1";
            }
            else if (status == 735)
            {
                value = (UInt16)status;
                x.Width = 160; x.Tag = "1"; x2.Width = 80; x2.Tag = "1"; x3.Tag = "1"; Panel.SetZIndex(x, 1);
            }
        }
       
        /// <summary>
        /// Toggles the clicked stage. An unselected stage is selected, raised and made the drag
        /// target. A selected stage is deselected, collapsed to 20 and lowered, and the drag target
        /// is cleared even if a different stage was being dragged.
        /// </summary>
        private void X_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
             if((sender as ButtonEx).Tag.ToString()=="0")
             {
                Panel.SetZIndex((sender as ButtonEx),1);
                dragButton = (sender as ButtonEx);
                dragButton.Tag = "1";
            }   
             else 
             {
                (sender as ButtonEx).Tag = "0";
                (sender as ButtonEx).Width = 20;
                Panel.SetZIndex((sender as ButtonEx), 0);
                dragButton = null;
             } 
        }
    }
}
