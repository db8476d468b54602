/*
 * Lets the user build a layout from four track segments, x, x1, x2 and x3, by clicking to switch
 * each one on or off and dragging to widen it. The layout converts to and from a 16-bit code. A
 * left-button press on an inactive segment activates it (Tag "1", raised z-index) and makes it the
 * drag target. G_PreviewMouseMove then sets its width, capped near the next active segment to its
 * right. Releasing the button snaps x, x1 or x2 to 20, 80, 160 or 240. calcValue reads the
 * segments' Tag and Width back into value, Setting does the reverse for a fixed list of codes, and
 * defaultDKS returns every segment to narrow and inactive.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace DeviceUI.Control
{
    /// <summary>
    /// DKS.xaml 的交互逻辑
    /// </summary>
    public partial class DKS : UserControl
    {
        /// <summary>
        /// Holds the four segments in track order; getRightLimit and calcValue walk this list, so the
        /// order set in the constructor matters.
        /// </summary>
        private List<ButtonEx> stageButtons = new List<ButtonEx>();

        public int Value = 0;

        /// <summary>
        /// The segment that G_PreviewMouseMove resizes. Only X_PreviewMouseLeftButtonDown assigns
        /// it: activating a segment makes that segment the target, and deactivating any segment
        /// sets it to null, even when a different segment was the target. Mouse-up leaves it set,
        /// so later moves with the left button held keep resizing the same segment.
        /// </summary>
        private ButtonEx dragButton = null;

        /// <summary>
        /// Packed code for the current layout. calcValue rebuilds it from scratch, and most Setting
        /// branches copy the incoming status straight into it.
        /// </summary>
        public ushort value = 0x0000;

        public DKS()
        {
            // Must run before the list is filled, because the named segment fields x to x3 are
            // only assigned by InitializeComponent.
            InitializeComponent();

            // Added left to right so that index order matches the column order getRightLimit compares
            // against.
            stageButtons.Add(x);
            stageButtons.Add(x1);
            stageButtons.Add(x2);
            stageButtons.Add(x3);
        }

        /// <summary>
        /// Resizes the drag target while the left button is held and the target is still active. A
        /// move that fails a check below leaves the width at its last accepted value; it is not
        /// clamped to the cap.
        /// </summary>
        private void G_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            //鼠标左键按下移动的时候
            if (e.LeftButton == MouseButtonState.Pressed && dragButton != null && dragButton.Tag.ToString() == "1")
            {
                // The position is relative to the target's own left edge, so X is the width the
                // segment would have if its right edge followed the cursor.
                var mousePos = e.GetPosition(dragButton);
                // 20 is the narrow width every segment is reset to, so dragging can never make a
                // segment narrower than that.
                if (mousePos.X > 20)
                {
                    // Each cap is getRightLimit minus 80 for every segment before this one in the
                    // track: x uses the full limit, x1 subtracts 80, x2 subtracts 160 and x3
                    // subtracts 240. Example: dragging x1 with no active segment to its right
                    // gives 260 - 80 = 180, so widths from just over 20 to just under 180 are
                    // accepted.
                    if (dragButton.Name == "x" && mousePos.X > 0 && mousePos.X < getRightLimit())
                    {
                        dragButton.Width = mousePos.X;
                    }
                    if (dragButton.Name == "x1" && mousePos.X > 0 && mousePos.X < getRightLimit() - 80)
                    {
                        dragButton.Width = mousePos.X;
                    }
                    if (dragButton.Name == "x2" && mousePos.X > 0 && mousePos.X < getRightLimit() - 80 - 80)
                    {
                        dragButton.Width = mousePos.X;
                    }
                    if (dragButton.Name == "x3" && mousePos.X > 0 && mousePos.X < getRightLimit() - 80 - 80 - 80)
                    {
                        dragButton.Width = mousePos.X;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the right-hand boundary for the drag target. It picks the first other segment in
        /// stageButtons that sits in a higher Grid column and is active, and returns that segment's
        /// Canvas.Left attached value, or 260 when none qualifies. It reads dragButton without a
        /// null check, so it is only valid while a target is set, as in G_PreviewMouseMove.
        /// </summary>
        private double getRightLimit()
        {
            double len = 260;
            for (int i = 0; i < stageButtons.Count; i++)
            {
                // Names are compared rather than references to skip the target itself, so segment
                // names must be unique within the list. Example: dragging x while x1 is inactive
                // and x2 is active skips x1 and stops at x2.
                if (dragButton.Name != stageButtons[i].Name && Grid.GetColumn(stageButtons[i]) > Grid.GetColumn(dragButton) && stageButtons[i].Tag.ToString() == "1")
                {
                    len = Canvas.GetLeft(stageButtons[i]);
                    break;
                }
            }
            return len;
        }
        /// <summary>
        /// Snaps the drag target's width on release, for x, x1 and x2 only; an x3 target keeps
        /// whatever width the drag left it. Snapping matters because calcValue counts a segment
        /// only when its width equals one of the exact values it tests. The bands are: up to 50
        /// gives 20, above 50 and below 140 gives 80, from 140 to below 200 gives 160, and 200 or
        /// more gives 240.
        /// </summary>
        private void G_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (dragButton != null && dragButton.Tag.ToString() == "1")
            {
                if (dragButton.Name == "x")
                {
                    var nextPos = e.GetPosition(x1);
                    if (nextPos.X < nextPos.X + 20)
                    {
                        // Example: a release at width 120 snaps to 80 and a release at 170 snaps
                        // to 160.
                        if (dragButton.Width <= 50)
                        {
                            // Example: a release at 45 returns the segment to 20, the same narrow
                            // width a deactivated segment gets.
                            dragButton.Width = 20;
                        }
                        else if (dragButton.Width > 50 && dragButton.Width < 100)
                        {
                            dragButton.Width = 80;
                        }
                        else if (dragButton.Width >= 100 && dragButton.Width < 140)
                        {
                            // A width of exactly 100 lands in this branch and still becomes 80, so
                            // the 80 band has no gap at 100.
                            dragButton.Width = 80;
                        }
                        else if (dragButton.Width >= 140 && dragButton.Width < 200)
                        {
                            // Once this branch has set 160, the separate 200 check below cannot
                            // fire. A release at 210 matches no branch in this chain and is caught
                            // only by that check, which turns it into 240.
                            dragButton.Width = 160;
                        }
                        // Kept separate from the chain above; it only applies to widths of 200 or
                        // more, which no branch above has already handled.
                        if (dragButton.Width >= 200)
                        {
                            dragButton.Width = 240;
                        }
                    }
                }

                // The same snapping bands as for x, applied to x1. calcValue gives x1 a
                // contribution only at widths 20, 80 and 160.
                if (dragButton.Name == "x1")
                {
                    var nextPos = e.GetPosition(x2);
                    if (nextPos.X < nextPos.X + 20)
                    {
                        if (dragButton.Width <= 50)
                        {
                            dragButton.Width = 20;
                        }
                        else if (dragButton.Width > 50 && dragButton.Width < 100)
                        {
                            dragButton.Width = 80;
                        }
                        else if (dragButton.Width >= 100 && dragButton.Width < 140)
                        {
                            dragButton.Width = 80;
                        }
                        else if (dragButton.Width >= 140 && dragButton.Width < 200)
                        {
                            dragButton.Width = 160;
                        }
                        if (dragButton.Width >= 200)
                        {
                            dragButton.Width = 240;
                        }
                    }
                }

                // The same bands again for x2. calcValue recognises x2 only at widths 20 and 80.
                if (dragButton.Name == "x2")
                {
                    var nextPos = e.GetPosition(x3);
                    if (nextPos.X < nextPos.X + 20)
                    {
                        if (dragButton.Width <= 50)
                        {
                            dragButton.Width = 20;
                        }
                        else if (dragButton.Width > 50 && dragButton.Width < 100)
                        {
                            dragButton.Width = 80;
                        }
                        else if (dragButton.Width >= 100 && dragButton.Width < 140)
                        {
                            dragButton.Width = 80;
                        }
                        else if (dragButton.Width >= 140 && dragButton.Width < 200)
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

        /// <summary>
        /// Rebuilds value from the active segments by walking stageButtons. A narrow segment (width
        /// 20) adds its own Value parsed as hexadecimal, so that text must be valid hex that fits
        /// in 16 bits or Convert.ToUInt16 throws. Wider segments add fixed amounts instead. A
        /// segment that is inactive, or whose width matches none of the tested values, adds
        /// nothing.
        /// </summary>
        public void calcValue()
        {
            // Reset first so repeated calls do not accumulate. The wide cases for x assign rather
            // than add, which gives the same result because x comes first in the list and value is
            // still 0 when it is handled.
            value = 0;
            foreach(ButtonEx stageButton in stageButtons)
            {
                if (stageButton.Name == "x")
                {
                    // Tag is compared as text, so every segment needs a non-null Tag; the click
                    // handler, defaultDKS and Setting only ever store "0" or "1".
                    if ( stageButton.Tag.ToString() == "1" && stageButton.Width == 20)
                    {
                        value = (ushort)(value + Convert.ToUInt16(stageButton.Value, 16));
                    }

                    if (stageButton.Tag.ToString() == "1" && stageButton.Width == 80)
                    {
                        // At width 80, 160 or 240, x yields 0x03, 0x1F or 0xFF rather than its own
                        // parsed Value.
                        value = 0x03;
                    }

                    if (stageButton.Tag.ToString() == "1" && stageButton.Width == 160)
                    {
                        value = 0x1F;
                    }

                    if (stageButton.Tag.ToString() == "1" && stageButton.Width == 240)
                    {
                        value = 0xFF;
                    }
                }
                if (stageButton.Name == "x1")
                {
                    if (stageButton.Tag.ToString() == "1" && stageButton.Width == 20)
                    {
                        value = (ushort)(value + Convert.ToUInt16(stageButton.Value, 16));
                    }

                    if (stageButton.Tag.ToString() == "1" && stageButton.Width == 80)
                    {
                        // Example: x at width 80 and x1 at width 80 give 0x03 + 0x18 = 0x1B, and
                        // Setting(0x1B) restores exactly that layout.
                        value = (ushort)(value + 0x18);
                    }

                    if (stageButton.Tag.ToString() == "1" && stageButton.Width == 160)
                    {
                        // Example: x inactive and x1 at width 160 give 0 + 0x1F8 = 0x1F8, the code
                        // Setting maps back to a 160-wide x1.
                        value = (ushort)(value + 0x1F8);
                    }
                }

                if (stageButton.Name == "x2")
                {
                    if (stageButton.Tag.ToString() == "1" && stageButton.Width == 20)
                    {
                        value = (ushort)(value + Convert.ToUInt16(stageButton.Value, 16));
                    }

                    if (stageButton.Tag.ToString() == "1" && stageButton.Width == 80)
                    {
                        // Example: only x2 active at width 80 gives 0xC0, and Setting(0xC0) widens
                        // x2 to 80 and activates it.
                        value = (ushort)(value + 0xC0);
                    }
                }

                if (stageButton.Name == "x3")
                {
                    if (stageButton.Tag.ToString() == "1" && stageButton.Width == 20)
                    {
                        // x3 has no wide case, so it only ever contributes when narrow.
                        value = (ushort)(value + Convert.ToUInt16(stageButton.Value, 16));
                    }
                }
            }
        }

        /// <summary>
        /// Puts every segment back to narrow and inactive. Z-index, dragButton and value are left
        /// as they are; calling calcValue afterwards yields 0 because no segment is active.
        /// </summary>
        public void defaultDKS()
        {
            for (int i = 0; i < stageButtons.Count; i++)
            {
                stageButtons[i].Width = 20;
                stageButtons[i].Tag = "0";
            }
        }

        /// <summary>
        /// Applies a packed code to the segments by exact match against a fixed list of codes; any
        /// other status changes nothing. Branches only set Tags to "1" and widen segments, and
        /// never clear or narrow any, so state from an earlier call persists unless defaultDKS runs
        /// first. Several branches raise a widened segment to z-index 1, as a click does, so it
        /// draws above its siblings.
        /// </summary>
        public void Setting(int status)
        {
            // This branch and the following ones through 0x3F8, plus the 0x18 case further down,
            // leave value unchanged. The other branches copy status into it.
            if (status == 0x240)
            {
                x2.Tag = "1";
                x3.Tag = "1";
            } else if (status == 0x248)
            {
                x1.Tag = "1";
                x2.Tag = "1";
                x3.Tag = "1";
            } else if (status == 0x208)
            {
                x1.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 0x21F)
            {
                // A 160-wide active x is what calcValue turns into 0x1F.
                x.Width = 160;
                x.Tag = "1";
                x3.Tag = "1";
                Panel.SetZIndex(x, 1);
            } else if (status == 0x203)
            {
                x.Width = 80;
                x.Tag = "1";
                x3.Tag = "1";
                Panel.SetZIndex(x, 1);
            }
            else if (status == 0x218)
            {
                this.x1.Width = 80;
                x1.Tag = "1";
                x3.Tag = "1";
                Panel.SetZIndex(x1, 1);
            } else if (status == 0x2D8)
            {
                this.x1.Width = 80;
                x2.Width = 80;
                this.x1.Tag = "1";
                x2.Tag = "1";
                x3.Tag = "1";
                Panel.SetZIndex(this.x1, 1);
            } else if (status == 0x258)
            {
                this.x1.Width = 80;
                x1.Tag = "1";
                x2.Tag = "1";
                x3.Tag = "1";
                Panel.SetZIndex(x1, 1);
            }
            else if (status == 0x58)
            {
                this.x1.Width = 80;
                x1.Tag = "1";
                x2.Tag = "1";
                Panel.SetZIndex(x1, 1);
            }
            else if (status == 0x3F8)
            {
                this.x1.Width = 160;
                x1.Tag = "1";
                x3.Tag = "1";
                Panel.SetZIndex(x1, 1);
            }
            else if (status == 0x201)
            {
                // Branches like this one store status in value directly, so value matches the code
                // even if calcValue is not called afterwards.
                value = (ushort)status;
                x.Tag = "1";
                x3.Tag = "1";
            } else if (status == 0x2C1)
            {
                value = (ushort)status;
                x.Tag = "1";
                x2.Tag = "1";
                x2.Width = 80;
                x3.Tag = "1";
            } else if (status == 0xC1)
            {
                value = (ushort)status;
                x.Tag = "1";
                x2.Tag = "1";
                x2.Width = 80;
            } else if (status == 0x259)
            {
                value = (ushort)status;
                x.Tag = "1";
                this.x1.Width = 80;
                x1.Tag = "1";
                x2.Tag = "1";
                x3.Tag = "1";
            } else if (status == 0x59)
            {
                value = (ushort)status;
                x.Tag = "1";
                this.x1.Width = 80;
                x1.Tag = "1";
                x2.Tag = "1";
            } else if (status == 0xD9)
            {
                value = (ushort)status;
                x.Tag = "1";
                this.x1.Width = 80;
                x1.Tag = "1";
                x2.Tag = "1";
                x2.Width = 80;
            } else if (status == 0x2D9)
            {
                value = (ushort)status;
                x.Tag = "1";
                this.x1.Width = 80;
                x1.Tag = "1";
                x2.Tag = "1";
                x2.Width = 80;
                x3.Tag = "1";
            } else if (status == 0x2CB)
            {
                value = (ushort)status;
                this.x.Width = 80;
                x.Tag = "1";
                x1.Tag = "1";
                x2.Tag = "1";
                x2.Width = 80;
                x3.Tag = "1";
            } else if (status == 0x2C9)
            {
                value = (ushort)status;
                x.Tag = "1";
                x1.Tag = "1";
                x2.Tag = "1";
                x2.Width = 80;
                x3.Tag = "1";
            } else if (status == 0xC9)
            {
                value = (ushort)status;
                x.Tag = "1";
                x1.Tag = "1";
                x2.Tag = "1";
                x2.Width = 80;
            } else if (status == 0x19)
            {
                value = (ushort)status;
                x.Tag = "1";
                this.x1.Width = 80;
                x1.Tag = "1";
            } else if (status == 0x2C3)
            {
                value = (ushort)status;
                this.x.Width = 80;
                x.Tag = "1";
                x2.Width = 80;
                x2.Tag = "1";
                x3.Tag = "1";
            } else if (status == 0x2C0)
            {
                value = (ushort)status;
                x2.Width = 80;
                x2.Tag = "1";
                x3.Tag = "1";
            } else if (status == 0xC0)
            {
                value = (ushort)status;
                x2.Width = 80;
                x2.Tag = "1";
            } else if (status == 0x209)
            {
                value = (ushort)status;
                x.Tag = "1";
                x1.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 0x3F9)
            {
                value = (ushort)status;
                Panel.SetZIndex(x1, 1);
                x.Tag = "1";
                this.x1.Width = 160;
                x1.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 0x3FB)
            {
                value = (ushort)status;
                Panel.SetZIndex(x1, 1);
                x.Width = 80;
                x.Tag = "1";
                this.x1.Width = 160;
                x1.Tag = "1";
                x3.Tag = "1";
            } else if (status == 0x1F9)
            {
                value = (ushort)status;
                Panel.SetZIndex(x1, 1);
                x.Tag = "1";
                this.x1.Width = 160;
                x1.Tag = "1";
            } else if (status == 0x1FB)
            {
                value = (ushort)status;
                Panel.SetZIndex(x1, 1);
                x.Width = 80;
                x.Tag = "1";
                this.x1.Width = 160;
                x1.Tag = "1";
            } else if (status == 0x21B)
            {
                value = (ushort)status;
                x.Width = 80;
                x.Tag = "1";
                this.x1.Width = 80;
                x1.Tag = "1";
                x3.Tag = "1";
            } else if (status == 0x2FF)
            {
                value = (ushort)status;
                Panel.SetZIndex(x, 1);
                x.Width = 240;
                x.Tag = "1";
                x3.Tag = "1";
                Panel.SetZIndex(x1, 0);
                Panel.SetZIndex(x2, 0);
                Panel.SetZIndex(x3, 1);
            } else if (status == 0x5F)
            {
                value = (ushort)status;
                Panel.SetZIndex(x, 1);
                x.Width = 160;
                x.Tag = "1";
                x2.Tag = "1";
            } else if (status == 0xFF)
            {
                // Only x is active here. The other three are dropped to z-index 0 so that the
                // 240-wide x draws above all of them.
                value = (ushort)status;
                Panel.SetZIndex(x, 1);
                x.Width = 240;
                x.Tag = "1";
                Panel.SetZIndex(x1, 0);
                Panel.SetZIndex(x2, 0);
                Panel.SetZIndex(x3, 0);
            } else if (status == 0x1F)
            {
                value = (ushort)status;
                Panel.SetZIndex(x, 1);
                x.Width = 160;
                x.Tag = "1";
                Panel.SetZIndex(x1, 0);
                Panel.SetZIndex(x2, 0);
                Panel.SetZIndex(x3, 0);
            }
            else if (status == 0xB)
            {
                value = (ushort)status;
                x.Width = 80;
                x.Tag = "1";
                x1.Tag = "1";
            }
            else if (status == 0x18)
            {
                // Like the early branches, this one sets the segment but leaves value as it was.
                x1.Width = 80;
                x1.Tag = "1";
            }
            else if (status == 0x3)
            {
                value = (ushort)status;
                x.Width = 80;
                x.Tag = "1";
            }
            else if (status == 0x1)
            {
                // The single-segment codes 0x1, 0x8, 0x40 and 0x200 each activate exactly one of
                // x, x1, x2 and x3 at narrow width.
                value = (ushort)status;
                x.Tag = "1";
            }
            else if (status == 0x8)
            {
                value = (ushort)status;
                x1.Tag = "1";
            }
            else if (status == 0x40)
            {
                value = (ushort)status;
                x2.Tag = "1";
            }
            else if (status == 0x200)
            {
                value = (ushort)status;
                x3.Tag = "1";
            }
            else if (status == 0x9)
            {
                value = (ushort)status;
                x.Tag = "1";
                x1.Tag = "1";
            }
            else if (status == 0x4B)
            {
                value = (ushort)status;
                x.Tag = "1";
                x.Width = 80;
                x1.Tag = "1";
                x2.Tag = "1";
            }
            else if (status == 0x49)
            {
                value = (ushort)status;
                x.Tag = "1";
                x1.Tag = "1";
                x2.Tag = "1";
            }
            else if (status == 0x249)
            {
                value = (ushort)status;
                x.Tag = "1";
                x1.Tag = "1";
                x2.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 0x24B)
            {
                value = (ushort)status;
                x.Width = 80;
                x.Tag = "1";
                x1.Tag = "1";
                x2.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 0x25B)
            {
                value = (ushort)status;
                x.Width = 80;
                this.x1.Width = 80;
                x.Tag = "1";
                x1.Tag = "1";
                x2.Tag = "1";
                x3.Tag = "1";
            } else if (status == 0x2DB)
            {
                value = (ushort)status;
                x.Width = 80;
                this.x1.Width = 80;
                this.x2.Width = 80;
                x.Tag = "1";
                x1.Tag = "1";
                x2.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 0x1B)
            {
                value = (ushort)status;
                x.Width = 80;
                this.x1.Width = 80;
                x.Tag = "1";
                x1.Tag = "1";
            }
            else if (status == 0xC3)
            {
                value = (ushort)status;
                x.Width = 80;
                this.x2.Width = 80;
                x.Tag = "1";
                x2.Tag = "1";
            }
            else if (status == 0x41)
            {
                value = (ushort)status;
                x.Tag = "1";
                x2.Tag = "1";
            }
            else if (status == 0x43)
            {
                value = (ushort)status;
                x.Width = 80;
                x.Tag = "1";
                x2.Tag = "1";
            }
            else if (status == 0x48)
            {
                value = (ushort)status;
                x1.Tag = "1";
                x2.Tag = "1";
            }
            else if (status == 0x5B)
            {
                value = (ushort)status;
                x.Width = 80;
                x.Tag = "1";
                x1.Width = 80;
                x1.Tag = "1";
                x2.Tag = "1";
            }
            else if (status == 0xC8)
            {
                value = (ushort)status;
                x1.Tag = "1";
                x2.Width = 80;
                x2.Tag = "1";
            }
            else if (status == 0xCB)
            {
                value = (ushort)status;
                x.Width = 80;
                x.Tag = "1";
                x1.Tag = "1";
                x2.Width = 80;
                x2.Tag = "1";
            }
            else if (status == 0xD8)
            {
                value = (ushort)status;
                x1.Width = 80;
                x1.Tag = "1";
                x2.Width = 80;
                x2.Tag = "1";
            }
            else if (status == 0xDB)
            {
                value = (ushort)status;
                x.Width = 80;
                x.Tag = "1";
                x1.Width = 80;
                x1.Tag = "1";
                x2.Width = 80;
                x2.Tag = "1";
            }
            else if (status == 0xDF)
            {
                value = (ushort)status;
                x.Width = 160;
                x.Tag = "1";
                x2.Width = 80;
                x2.Tag = "1";
                Panel.SetZIndex(x, 1);
            }
            else if (status == 0x1F8)
            {
                // x1 at 160 with x inactive is the layout calcValue turns into 0x1F8.
                value = (ushort)status;
                x1.Width = 160;
                x1.Tag = "1";
                Panel.SetZIndex(x1, 1);
            }
            else if (status == 0x20B)
            {
                value = (ushort)status;
                x.Width = 80;
                x.Tag = "1";
                x1.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 0x219)
            {
                value = (ushort)status;
                x.Tag = "1";
                x1.Width = 80;
                x1.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 0x241)
            {
                value = (ushort)status;
                x.Tag = "1";
                x2.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 0x243)
            {
                value = (ushort)status;
                x.Width = 80;
                x.Tag = "1";
                x2.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 0x25F)
            {
                value = (ushort)status;
                x.Width = 160;
                x.Tag = "1";
                x2.Tag = "1";
                x3.Tag = "1";
                Panel.SetZIndex(x, 1);
            }
            else if (status == 0x2C8)
            {
                value = (ushort)status;
                x1.Tag = "1";
                x2.Width = 80;
                x2.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 0x2DF)
            {
                value = (ushort)status;
                x.Width = 160;
                x.Tag = "1";
                x2.Width = 80;
                x2.Tag = "1";
                x3.Tag = "1";
                Panel.SetZIndex(x, 1);
            }
        }

        /// <summary>
        /// Toggles the clicked segment; the sender must be a ButtonEx, since its Tag is read
        /// through the cast. An inactive segment is raised, marked active and becomes the drag
        /// target. An active one goes back to width 20, z-index 0 and Tag "0", and the drag target
        /// is cleared.
        /// </summary>
        private void X_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if ((sender as ButtonEx).Tag.ToString() == "0")
            {
                // Raising the z-index here means the segment already draws over its siblings by
                // the time the move handler widens it.
                Panel.SetZIndex(sender as ButtonEx, 1);
                dragButton = sender as ButtonEx;
                dragButton.Tag = "1";
            }
            else
            {
                (sender as ButtonEx).Tag = "0";
                (sender as ButtonEx).Width = 20;
                Panel.SetZIndex(sender as ButtonEx, 0);
                dragButton = null;
            }
        }
    }
}
