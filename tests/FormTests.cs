/*
 * Tests three builds of the DIO program side by side, each loaded under its own alias with its own
 * Form1 and UniDAQ driver class. Each test sets DIO_BOARDS, builds that build's Form1, and hands
 * it to Ui.Run. Ui.Run clicks, selects and reads controls in timed steps and captures values into
 * locals. The test then asserts on those locals once the form has closed. The environment variable
 * and the driver's board list are static, process-wide state, so tests run one at a time, and each
 * test builds its form only after the setting is in place.
 */
extern alias P001;
extern alias P002;
extern alias P003;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DIO.Tests
{
    public class FormTests
    {
        // Each program's Form1 as its Main creates it, on the boards of DIO_BOARDS.
        static Form Start(string program, string boards = "BOARD-A,BOARD-B")
        {
            // Setting null deletes the variable, so Ixud_DriverInit then finds no setting and
            // reports no driver.
            Environment.SetEnvironmentVariable("DIO_BOARDS", boards);
            switch (program)
            {
                case "001": return new P001::DIO.Form1();
                case "002": return new P002::DIO.Form1();
                // Any name other than "001" or "002" gives the 003 build.
                default: return new P003::DIO.Form1();
            }
        }

        // A call on board 0 through the program's own driver: nonzero once the driver is closed.
        static ushort DriverAnswer(string program)
        {
            // Ixud_DriverClose empties the board array, so Find returns null for board 0 and
            // RemoveIrq returns a nonzero code; while the driver is still open, board 0 exists and
            // the answer is 0.
            switch (program)
            {
                case "001": return P001::UniDAQ_Ns.UniDAQ.Ixud_RemoveIrq(0);
                case "002": return P002::UniDAQ_Ns.UniDAQ.Ixud_RemoveIrq(0);
                default: return P003::UniDAQ_Ns.UniDAQ.Ixud_RemoveIrq(0);
            }
        }

        static string[] Items(ComboBox box)
        {
            // Cast throws unless every item is a string, so the combo must hold the model names
            // themselves.
            return box.Items.Cast<string>().ToArray();
        }

        /// <summary>
        /// Returns true so it can serve as a step that completes on its first tick; it changes the
        /// selection through SelectedIndex, so the form's handler for the new index runs.
        /// </summary>
        static bool ChooseBoard(Form form, int board)
        {
            Ui.Find<ComboBox>(form, "cbxSelBoard").SelectedIndex = board;
            return true;
        }

        [Theory, InlineData("001"), InlineData("003")]
        public void Start_ListsTheBoardsInOrder(string program)
        {
            Form form = Start(program);
            string[] boards = null;
            // The array is read inside the step, while the form is live, and the assignment makes
            // the step succeed at once.
            Ui.Run(form, () => (boards = Items(Ui.Find<ComboBox>(form, "cbxSelBoard"))) != null);
            // "BOARD-A,BOARD-B" splits into board 0 and board 1 in that order, and the list must
            // keep it.
            Assert.Equal(new[] { "BOARD-A", "BOARD-B" }, boards);
        }

        [Theory, InlineData("001"), InlineData("002"), InlineData("003")]
        public void Start_WithoutDriver_ShowsTheErrorAndCloses(string program)
        {
            // With no driver the form must show one message and then close itself, so Run returns
            // true; CloseMessageBox stays false, and is retried each tick, until the box appears.
            Form form = Start(program, null);
            Assert.True(Ui.Run(form, () => Ui.CloseMessageBox(form)));
            Assert.Equal(1, Ui.MessageBoxesClosed);
        }

        [Theory, InlineData("001"), InlineData("003")]
        public void ChooseBoard_NamesItInTheTitle(string program)
        {
            Form form = Start(program);
            string title = null;
            // Index 1 is the second name in the setting, BOARD-B.
            Ui.Run(form, () => ChooseBoard(form, 1) && (title = form.Text) != null);
            Assert.Equal("BOARD-B Interrupt +DI Trigger Demo", title);
        }

        [Theory, InlineData("001"), InlineData("003")]
        public void ActiveAndStop_ToggleTheButtons(string program)
        {
            Form form = Start(program);
            var seen = new List<string>();
            Func<bool> look = () =>
            {
                // Records the Active button's caption together with whether Exit is enabled, once
                // after each click.
                seen.Add(Ui.Text(form, "btnActive") + " " + Ui.Find<Button>(form, "btnExit").Enabled);
                return true;
            };
            Ui.Run(form, () => ChooseBoard(form, 0), () => Ui.Click(form, "btnActive"), look,
                () => Ui.Click(form, "btnActive"), look);
            // The first click arms: the caption becomes &STOP and Exit is disabled; the second
            // click restores both.
            Assert.Equal(new[] { "&STOP False", "&ACTIVE True" }, seen);
        }

        [Theory, InlineData("001"), InlineData("003")]
        public void Active_WithNoBoardChosen_ShowsTheRegisterError(string program)
        {
            Form form = Start(program);
            // Clicking Active before any board is chosen must raise exactly one message box.
            Ui.Run(form, () => Ui.Click(form, "btnActive"), () => Ui.CloseMessageBox(form));
            Assert.Equal(1, Ui.MessageBoxesClosed);
        }

        [Theory, InlineData("001"), InlineData("003")]
        public void Trigger_CountsOneInterruptPerClickWhileArmed(string program)
        {
            Form form = Start(program);
            string armed = null, rearmed = null;
            int lines = 0;
            // The step checking for "2" is retried each tick until both interrupts are counted;
            // the trigger click made while stopped must not count, so after re-arming the count
            // still reads 2.
            Ui.Run(form,
                () => ChooseBoard(form, 0),
                () => Ui.Click(form, "btnActive"),
                () => Ui.Click(form, "btnTrigger"),
                () => Ui.Click(form, "btnTrigger"),
                () => (armed = Ui.Text(form, "tbxCount")) == "2",
                () => (lines = Ui.Find<ListBox>(form, "lstCount").Items.Count) > 0 && Ui.Click(form, "btnActive"),
                () => Ui.Click(form, "btnTrigger"),
                () => Ui.Click(form, "btnActive"),
                () => (rearmed = Ui.Text(form, "tbxCount")) == "2",
                () => Ui.Click(form, "btnActive"));
            Assert.Equal("2", armed);
            // Five list lines: one, plus two for each of the two interrupts.
            Assert.Equal(1 + 2 * 2, lines);
            Assert.Equal("2", rearmed);
        }

        // Armed, 002 closes by its Exit; 001 and 003 keep Exit disabled, so the title bar closes them.
        [Theory, InlineData("001", false), InlineData("002", false), InlineData("003", false),
            InlineData("001", true), InlineData("002", true), InlineData("003", true)]
        public void Exit_ClosesTheWindowAndTheDriver(string program, bool armed)
        {
            Form form = Start(program);
            // True means the form closed itself through Exit or Close, not because the steps ran
            // out.
            Assert.True(Ui.Run(form,
                () => !armed || program == "002" || ChooseBoard(form, 0),
                () => !armed || Ui.Click(form, program == "002" ? "cmdActive" : "btnActive"),
                () =>
                {
                    Button exit = Ui.Find<Button>(form, "btnExit");
                    if (exit.Enabled)
                        exit.PerformClick();
                    else
                        form.Close();
                    return true;
                }));
            // Closing the form must also close the driver, which DriverAnswer detects as a nonzero
            // code.
            Assert.NotEqual(0, DriverAnswer(program));
        }

        // A lone comma is a driver with no boards.
        [Theory, InlineData("BOARD-A,BOARD-B"), InlineData(",")]
        public void Start002_ChoosesTheFirstBoardAndCompareTrigger(string setting)
        {
            Form form = Start("002", setting);
            ComboBox boards = null;
            string[] items = null;
            string board = null, mode = null;
            Ui.Run(form, () =>
            {
                boards = Ui.Find<ComboBox>(form, "cbxBoardNo");
                items = Items(boards);
                board = boards.Text;
                mode = Ui.Text(form, "TriggerMode");
                return true;
            });
            // A lone comma splits to no names, so items must be empty.
            string[] names = setting.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(names, items);
            // With no names, FirstOrDefault gives null and the placeholder text is expected
            // instead.
            Assert.Equal(names.FirstOrDefault() ?? "-----Select Board-----", board);
            Assert.Equal("0 : Compare Trigger", mode);
        }

        // Compare trigger counts each pass of the output through 5; change status counts every tick.
        [Theory, InlineData(0), InlineData(1)]
        public void Active002_StepsTheOutputAndCountsByTriggerMode(int mode)
        {
            Form form = Start("002");
            var values = new List<string>();
            // In compare mode only outputs equal to "5" count; in change-status mode every output
            // change counts.
            Func<string> expected = () => (mode == 0 ? values.Count(v => v == "5") : values.Count).ToString();
            string shown = null, wanted = null;
            string[] messages = null;
            bool listsEnabled = false;
            Ui.Run(form,
                () =>
                {
                    Ui.Find<ComboBox>(form, "TriggerMode").SelectedIndex = mode;
                    TextBox output = Ui.Find<TextBox>(form, "DoVAL");
                    // Captures every value the form writes to the output box, in order.
                    output.TextChanged += (s, e) => values.Add(output.Text);
                    return true;
                },
                () => Ui.Click(form, "cmdActive"),
                () => values.Count >= 12 && (shown = Ui.Text(form, "tbxAPCCount")) == (wanted = expected()),
                () => Ui.Click(form, "cmdActive"),
                () =>
                {
                    // The first 13 lines are skipped; only the nine lines logged by arming and
                    // stopping are checked.
                    messages = Ui.Find<ListBox>(form, "lstMsg").Items.Cast<string>().Skip(13).ToArray();
                    listsEnabled = Ui.Find<ComboBox>(form, "cbxBoardNo").Enabled && Ui.Find<ComboBox>(form, "TriggerMode").Enabled;
                    return Ui.Click(form, "btnExit");
                });
            // Outputs step 1, 2, … 10, then wrap to 0: the 11th value is "0" and the 12th is "1".
            Assert.Equal(Enumerable.Range(1, values.Count).Select(n => (n % 11).ToString()), values);
            Assert.Equal(wanted, shown);
            Assert.Equal(new[] { " Set Port A to DI Mode OK!!!", " Set Port B to DO Mode OK!!!", "SetDITriggerMode OK!!!",
                " Register APC OK!!!", "Install IRQ Success!!!", " Stop Counter Trigger", "Stop Interrupt!!",
                "Remove APC!!", "Event Count" + expected() }, messages);
            // After stopping, the board and trigger-mode lists must be enabled again.
            Assert.True(listsEnabled);
        }
    }
}
