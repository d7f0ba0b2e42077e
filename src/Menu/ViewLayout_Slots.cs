/*
 * Runs a three-column, four-row slot machine in an NGUI panel. Init builds the symbol list and the
 * grid of sprite items. Play fixes the outcome in advance and starts the spin. Update moves each
 * column by its own speed and offset, recycling the bottom item to the top whenever the column
 * travels one cell. Once rollTime plus a column's stop delay has passed, the next recycled item
 * carries the prepared symbol, and the column halts when that item reaches the payline row; when
 * the last column halts, a matching payline plays the win sound and dispatches stopGame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiroLor.Blitz.Menu
{
    public class ViewLayout_Slots : View_Layout
    {
        /// <summary>
        /// The grid is slotsX columns by slotsY rows; row centerY is the payline and column centerX
        /// sits at slotsCenter, so rows 0 to 3 lie -1 to +2 cells from it.
        /// </summary>
        private static int slotsX = 3, slotsY = 4, centerY = 1, centerX = 1;

        private System.Random rnd = new System.Random();

        /// <summary>
        /// A symbol kind: the sprite to show, its base size, and a weight used only when a winning
        /// symbol is picked.
        /// </summary>
        public class SlotType
        {
            public string spriteName;

            public Vector2 spriteBaseSize;

            public double winProbability;

            /// <summary>
            /// A zero or omitted size becomes 128 by 128.
            /// </summary>
            public SlotType(double winProbability, string spriteName, Vector2 spriteBaseSize = default(Vector2))
            {
                this.winProbability = winProbability;
                this.spriteName = spriteName;
                if (spriteBaseSize == Vector2.zero)
                {
                    this.spriteBaseSize = new Vector2(128, 128);
                }
                else
                {
                    this.spriteBaseSize = spriteBaseSize;
                }
            }

            /// <summary>
            /// Equals compares references while == and GetHashCode go by spriteName; List.Remove
            /// and IndexOf use Equals, so they match only the same instance.
            /// </summary>
            public override bool Equals(object obj)
            {
                return (object)this == obj;
            }

            public override int GetHashCode()
            {
                return spriteName.GetHashCode();
            }

            public static bool operator ==(SlotType a, SlotType b)
            {
                // If either is null, return false.
                if (((object)a == null) || ((object)b == null))
                {
                    return false;
                }

                return a.spriteName == b.spriteName;
            }

            public static bool operator !=(SlotType a, SlotType b)
            {
                return !(a == b);
            }
        }

        /// <summary>
        /// One instantiated slot object with its sprite and symbol; needsStop marks the item
        /// carrying a column's prepared result.
        /// </summary>
        private class SlotItem
        {
            public GameObject gameObject;
            public SlotType slotType;
            public UISprite sprite;
            private bool needsStop;

            public SlotItem(GameObject gameObject, SlotType slotType)
            {
                this.gameObject = gameObject;
                this.slotType = slotType;
                this.sprite = gameObject.GetComponent<UISprite>();
            }

            /// <summary>
            /// Changing the symbol also swaps the sprite and resizes it to its pixel size.
            /// </summary>
            public void SetSlotType(SlotType slotType)
            {
                this.slotType = slotType;
                sprite.spriteName = slotType.spriteName;
                sprite.MakePixelPerfect();
            }


            public bool NeedsStop()
            {
                return needsStop;
            }

            public void StopOnThisSlot()
            {
                needsStop = true;
            }

            public void Reset()
            {
                needsStop = false;
            }

        }

        private List<SlotType> slots;
        /// <summary>
        /// Indexed [row, column]; SwapColumn rotates a column's entries, so an index names a screen
        /// row, not a fixed object.
        /// </summary>
        private SlotItem[,] slotItems = new SlotItem[slotsY, slotsX];
        /// <summary>
        /// Per-column spin state: offset is the travel since the last recycle, and speed and
        /// acceleration drive it each frame.
        /// </summary>
        private Vector2[] slotsAnimOffset = new Vector2[slotsX];
        private Vector2[] slotsAnimAccel = new Vector2[slotsX];
        private Vector2[] slotsAnimSpeed = new Vector2[slotsX];

        public GameObject panelBoostButtons;
        public int costToPlay = 200;
        public Vector2 slotBaseSize = new Vector2(128, 128);
        public Vector2 slotsCenter = new Vector2(0, 0);
        public Vector2 centerSlotsScale = new Vector2(1.2f, 1.2f);
        public Vector2 margins = new Vector2(64, 32);
        public float maxSpeed = 5000;
        public UIProgressBar buttonDragPlay;
        public Vector2 acceleration = new Vector2(0, -1000);
        public float rollTime = 5;
        public float timeToStartSlowdown = 2;
        public Vector2 deceleration = new Vector2(0, 300);
        public float minSpeedWhenSlowingDown = 1000;
        private float elapsed;
        public AudioClip soundColumnStop;
        public AudioClip soundWin;
        public double winProbability = 0.3;
        public int coinsPrize = 400;
        public int coinsPackPrize = 2000;
        public int starPrize = 1;
        private bool areSlotsAnimating;
        /// <summary>
        /// Filled by PrepareResult before each spin, one symbol per column.
        /// </summary>
        private SlotType[] preparedRollResult = new SlotType[slotsX];
        /// <summary>
        /// Column i starts moving once elapsed exceeds i times its entry here, so entry 0 has no
        /// effect.
        /// </summary>
        public float[] delayToStartPerColumn = new float[slotsX];
        /// <summary>
        /// Extra time after rollTime before column i takes its prepared symbol.
        /// </summary>
        public float[] delayToStopPerColumn = new float[slotsX];
        public strange.extensions.signal.impl.Signal<SlotType> startGame =new strange.extensions.signal.impl.Signal<SlotType>();

        public strange.extensions.signal.impl.Signal<SlotType> stopGame = new strange.extensions.signal.impl.Signal<SlotType>();

        protected override void Start()
        {
            base.Start();
        }

        public override void Init()
        {
            base.Init();

            // The weights matter only for the forced win in GetRollWinSlotTypeIndex; the starting
            // grid and the spin filler pick uniformly.
            this.slots = new List<SlotType>();
            this.slots.Add(new SlotType(10, "SFBZUI_Boost_DefenseDown", new Vector2(128, 128)));
            this.slots.Add(new SlotType(10, "SFBZUI_Boost_DefenseUp", new Vector2(128, 128)));
            this.slots.Add(new SlotType(10, "SFBZUI_Boost_GrowthDown", new Vector2(128, 128)));
            this.slots.Add(new SlotType(10, "SFBZUI_Boost_GrowthUp", new Vector2(128, 128)));
            this.slots.Add(new SlotType(10, "SFBZUI_Boost_PowerDown", new Vector2(128, 128)));
            this.slots.Add(new SlotType(10, "SFBZUI_Boost_PowerUp", new Vector2(128, 128)));
            this.slots.Add(new SlotType(10, "SFBZUI_Boost_SpeedDown", new Vector2(128, 128)));
            this.slots.Add(new SlotType(10, "SFBZUI_Boost_SpeedUp", new Vector2(128, 128)));
            this.slots.Add(new SlotType(10, "SFBZUI_Icon_Gem_Magenta", new Vector2(128, 128)));
            this.slots.Add(new SlotType(1, "SFBZUI_Icon_Coin_Gold", new Vector2(128, 128)));
            this.slots.Add(new SlotType(1, "SFBZUI_Icon_Cash_Green", new Vector2(128, 128)));
            this.slots.Add(new SlotType(1, "SFBZUI_Icon_Star_Gold", new Vector2(128, 128)));
            GameObject slotPrefab = Resources.Load<GameObject>("Prefabs/UI/SFBZUI_ItemSlot");
            GameObject parent = ShadowTools.GetChildByName(this.gameObject, "List_Slots");
            ShadowTools.DestroyAllChildren(parent);
            if (parent && slotPrefab)
            {
                for (int j = 0; j < slotsY; j++)
                {
                    for (int i = 0; i < slotsX; i++)
                    {
                        GameObject slotObject = NGUITools.AddChild(parent, slotPrefab);
                        // Each cell starts with a uniformly random symbol and a zero column
                        // offset.
                        SlotItem slotItem = new SlotItem(slotObject, this.slots[rnd.Next(0, this.slots.Count)]);
                        UISprite image = slotItem.sprite;
                        image.spriteName = slotItem.slotType.spriteName;
                        image.MakePixelPerfect();
                        slotObject.transform.localPosition = GetSlotPos(i, j, slotsAnimOffset[i]);
                        slotObject.transform.localScale = GetSlotScale(i, j, slotItem);
                        slotItems[j, i] = slotItem;
                    }
                }
            }
            // Clears stop marks and gives every column its starting acceleration and speed.
            ResetSlots();
        }

        private void ResetSlotsAnim( int x, Vector2 acc, Vector2 speed)
        {
            slotsAnimOffset[x] = new Vector2(0, 0);
            slotsAnimSpeed[x] = speed;
            slotsAnimAccel[x] = acc;
        }

        private void ResetSlots()
        {
            for (int i = 0; i < slotsY; i++)
            {
                for (int k = 0; k < slotsX; k++)
                {
                    slotItems[i,k].Reset();
                }
            }
            for (int j = 0; j < slotsX; j++)
            {
                // Each column restarts at speed (0, 300) and is accelerated toward negative y;
                // with the default (0, -1000) the speed is (0, -700) after one second.
                ResetSlotsAnim(j, this.acceleration, new Vector2(0, 300));

            }

        }

        /// <summary>
        /// True while any item in column x carries the stop mark, that is, once the prepared symbol
        /// has been placed.
        /// </summary>
        private bool IsSlotColumnStopping(int x)
        {
            bool result = false;
            for (int y = 0; y < slotsY && !result; y++ )
            {
                result = slotItems[y, x].NeedsStop();
            }
            return result;
        }

        /// <summary>
        /// Called each time column x travels one cell: the item in row 0 is recycled into the top
        /// row with a new symbol, and the others move down one row index.
        /// </summary>
        private void SwapColumn(int x)
        {
            SlotItem slotToPrepare = slotItems[0, x];
            // After rollTime plus this column's stop delay, the recycled item gets the prepared
            // symbol, once per spin; before that it gets a random filler.
            if (elapsed > rollTime + delayToStopPerColumn[x])
            {
                if (!IsSlotColumnStopping(x))
                {
                    slotToPrepare.SetSlotType(preparedRollResult[x]);
                    slotToPrepare.StopOnThisSlot();
                }
            }
            else
            {
                slotToPrepare.SetSlotType(slots[rnd.Next(slots.Count)]);
            }
            for (int y = 0; y < slotsY - 1; y++)
            {
                slotItems[y, x] = slotItems[y + 1, x];
            }
            slotItems[slotsY - 1, x] = slotToPrepare;
            // The marked item enters at row 3 and reaches row centerY after two more swaps, so the
            // column stops with the prepared symbol on the payline.
            if (slotItems[centerY, x].NeedsStop())
            {
                ResetSlotsAnim(x, Vector2.zero, Vector2.zero);
                NGUITools.PlaySound(soundColumnStop);
                // Only the last column's stop ends the spin and evaluates the payline.
                if (x == slotsX - 1)
                {
                    areSlotsAnimating = false;
                    if (CheckWon())
                    {
                        NGUITools.PlaySound(soundWin);
                        this.stopGame.Dispatch(slotItems[centerY, centerX].slotType);
                    }
                }
            }

        }

        /// <summary>
        /// Returns a symbol index with chance winProbability, else -1. The pick is weighted: here
        /// the total is 93, so a draw of 0.5 becomes 46.5, which first falls below the running sum
        /// at 50, the fifth symbol.
        /// </summary>
        private int GetRollWinSlotTypeIndex()
        {
            if (rnd.NextDouble() <= winProbability)
            {
                double rollResult = rnd.NextDouble();
                double maxValue = 0;
                foreach (SlotType slotType in slots)
                {
                    maxValue += slotType.winProbability;
                }
                rollResult = rollResult * maxValue;
                maxValue = 0;
                foreach (SlotType slotType in slots)
                {
                    maxValue += slotType.winProbability;
                    if (rollResult < maxValue)
                    {
                        return slots.IndexOf(slotType);
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// A forced win puts one symbol in every column. Otherwise column 0 is random, column 1
        /// copies it half the time, and each later column excludes the previous column's symbol, so
        /// this branch never lines up all three.
        /// </summary>
        private void PrepareResult()
        {
            int winningItem = GetRollWinSlotTypeIndex();
            if (winningItem >= 0)
            {
                for (int i = 0; i < slotsX; i++)
                {
                    preparedRollResult[i] = slots[winningItem];
                }
            }
            else
            {
                List<SlotType> sublist;
                for (int i = 0; i < slotsX; i++)
                {
                    sublist = new List<SlotType>(this.slots);
                    if (i > 0)
                    {
                        // Removes the instance taken from slots, so this column cannot repeat the
                        // previous one.
                        sublist.Remove(preparedRollResult[i - 1]);
                    }
                    int iResult = rnd.Next(sublist.Count);
                    preparedRollResult[i] = sublist[iResult];
                    if (i == 0 && rnd.NextDouble() >= 0.5)
                    {
                        i++;
                        preparedRollResult[i] = preparedRollResult[i - 1];
                    }
                }
            }
        }

        /// <summary>
        /// Starts a spin only when the drag bar is exactly at 1 and no spin is running; the outcome
        /// is fixed before any column moves, and the bar is reset to 0.
        /// </summary>
        public bool Play()
        {
            if (buttonDragPlay && buttonDragPlay.value == 1.0f && !areSlotsAnimating)
            {
                PrepareResult();
                ResetSlots();
                this.elapsed = 0;
                areSlotsAnimating = true;
                buttonDragPlay.value = 0;
                return true;
            }
            return false;

        }

        /// <summary>
        /// Compares neighbouring payline cells by sprite name; any mismatch or null type means no
        /// win.
        /// </summary>
        private bool CheckWon()
        {
            for (int x = 0; x < slotsX - 1; x++)
            {
                if (slotItems[centerY, x].slotType != slotItems[centerY, x + 1].slotType)
                {
                    return false;
                }
            }
            return true;
        }

        public void Update()
        {

            if (areSlotsAnimating)
            {
                // elapsed drives the start, slowdown and stop timing of every column for the whole
                // spin.
                elapsed += Time.deltaTime;
                for (int i = 0; i < slotsX; i++)
                {
                    if (elapsed > (i * delayToStartPerColumn[i])  )
                    {
                        // Slowdown begins timeToStartSlowdown seconds after the column started and
                        // lasts until SwapColumn zeroes its acceleration; deceleration is added
                        // against the negative-y speed, limited against minSpeedWhenSlowingDown.
                        if (( elapsed - timeToStartSlowdown) > (i * delayToStartPerColumn[i]) && slotsAnimAccel[i] != Vector2.zero)
                        {
                            slotsAnimSpeed[i] += deceleration * Time.deltaTime;
                            slotsAnimSpeed[i].x = ShadowTools.GetLimitedValueIfLess(slotsAnimSpeed[i].x, minSpeedWhenSlowingDown);
                            slotsAnimSpeed[i].y = ShadowTools.GetLimitedValueIfLess(slotsAnimSpeed[i].y, minSpeedWhenSlowingDown);
                        }
                        else
                        {
                            // Before slowdown, acceleration builds speed, limited against
                            // maxSpeed.
                            slotsAnimSpeed[i] += slotsAnimAccel[i] * Time.deltaTime;
                            slotsAnimSpeed[i].x = ShadowTools.GetLimitedValueIfGreater(slotsAnimSpeed[i].x, maxSpeed);
                            slotsAnimSpeed[i].y = ShadowTools.GetLimitedValueIfGreater(slotsAnimSpeed[i].y, maxSpeed);
                        }
                        slotsAnimOffset[i] += slotsAnimSpeed[i] * Time.deltaTime;
                        // One cell of travel is slotBaseSize.y + margins.y, 160 by default;
                        // passing it snaps the offset to zero while the rows rotate, so positions
                        // stay continuous.
                        if (Mathf.Abs(slotsAnimOffset[i].y) > (this.slotBaseSize.y + margins.y))
                        {
                            slotsAnimOffset[i] = new Vector2(0, 0);
                            bool wasStopping = IsSlotColumnStopping(i);
                            SwapColumn(i);
                            // When a column first takes its stop mark, every later column loses a
                            // third of its speed.
                            if(IsSlotColumnStopping(i) && !wasStopping)
                            {
                                for(int j = i+1; j < ViewLayout_Slots.slotsX; j++)
                                {
                                    slotsAnimSpeed[j] = slotsAnimSpeed[j] * 0.66f;
                                }
                            }
                        }

                    }
                    
                }
                // Positions and scales are rebuilt from row index and offset every frame,
                // including for columns that have stopped.
                for (int k = 0; k < slotsY; k++)
                {
                    for (int i = 0; i < slotsX; i++)
                    {
                        SlotItem slotItem = slotItems[k, i];
                        slotItem.gameObject.transform.localPosition = GetSlotPos(i, k, slotsAnimOffset[i]);
                        slotItem.gameObject.transform.localScale = GetSlotScale(i, k, slotItem);
                    }
                }
            }

        }

        public override void ShowPanelMain()
        {
            base.ShowPanelMain();
        }

        public override void HidePanelMain()
        {
            base.HidePanelMain();
        }

        private Vector2 GetSlotScale(int gridX, int gridY, SlotItem slotItem)
        {

            // Distance is measured to the same column's payline cell and capped at one cell; 80
            // units away gives 0.5, a scale of 1.1 by default.
            Vector2 centerPos = GetSlotPos(gridX, centerY, new  Vector2(0, 0));
            Vector2 slotPos = GetSlotPos(gridX, gridY, slotsAnimOffset[gridX]);
            float maxMagnitude = slotBaseSize.y + margins.y;
            float magnitude = Mathf.Min(maxMagnitude, (slotPos - centerPos).magnitude);
            // Scale is centerSlotsScale (1.2 by default) at the payline and falls linearly to 1 at
            // one cell away or more.
            return Vector2.Lerp(this.centerSlotsScale, Vector2.one, magnitude / maxMagnitude);
        }

        /// <summary>
        /// The symbol's base size times the same distance-based scale.
        /// </summary>
        private Vector2 GetSlotSize(int gridX, int gridY, SlotItem slotItem)
        {
            Vector2 size = slotItem.slotType.spriteBaseSize;
            size.Scale(GetSlotScale(gridX, gridY, slotItem));
            return size;
        }

        /// <summary>
        /// Cells are counted from (centerX, centerY); cell (2, 3) with no offset sits at
        /// slotsCenter + (192, 320) with default sizes.
        /// </summary>
        private Vector2 GetSlotPos(int gridX, int gridY, Vector2 offset)
        {
            int dxToCenterX = gridX - centerX;
            int dyToCenterY = gridY - centerY;
            return offset + new Vector2(slotsCenter.x + dxToCenterX * (slotBaseSize.x + margins.x),
             slotsCenter.y + dyToCenterY * (slotBaseSize.y + margins.y));
        }

    }

}
