/*
 * Checks the menu controller on a small tree, both through its own calls and through an
 * InputHandler, and checks that nodes validate the items they hold. Each test builds a fresh tree
 * with Tree, steps the controller, and asserts on its current menu, item and index and on the
 * events it raises, including cancelled ones. The last test checks the InputHandler cooldown on
 * its own.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Assets.AudioGameLib.Menu.Controller;
using VelteNix.Controls;
using VelteNix.Controls.Model;
using VelteNix.Menu.Controller;
using VelteNix.Menu.Model;
using Xunit;

/// <summary>The menu library, and the rules the menus rest on.</summary>
public class MenuControllerTests
{
    /// <summary>
    /// Root holds a, b and c, and a opens sub. Both of sub's items run action. sub_b is added with
    /// an extra true, and the second test shows that this sends the controller back to root after
    /// the action runs.
    /// </summary>
    static MenuNode Tree(out MenuNode sub, Action action = null)
    {
        var root = new MenuNode { Name = "root" };
        sub = new MenuNode { Name = "sub" };
        sub.AddItem("sub_a", null, action);
        sub.AddItem("sub_b", null, action, true);
        root.AddItem("a", sub);
        root.AddItem("b");
        root.AddItem("c");
        return root;
    }

    [Fact]
    public void WalksTheTreeWrapsEntersAndGoesBack()
    {
        int runs = 0;
        // With true the controller starts on the first item, so PrevItem wraps from a round to c
        // and NextItem wraps back to index 0.
        var controller = new MenuController(Tree(out MenuNode sub, () => runs++), true);
        var changes = new List<string>();
        controller.OnMenuItemChanged += (s, e) => changes.Add(e.Next.Text);

        controller.PrevItem();
        Assert.Equal("c", controller.ActualItem.Text);
        controller.NextItem();
        Assert.Equal(0, controller.ActualItemIndex);

        controller.Select();
        Assert.Same(sub, controller.ActualMenu);
        Assert.Equal("sub_a", controller.ActualItem.Text);
        controller.Select();
        Assert.Equal(1, runs);

        controller.Back();
        Assert.Same(sub.Parent, controller.ActualMenu);
        // Entering sub reports sub_a, and Back reports a again, so the parent's item is restored.
        Assert.Equal(new[] { "c", "a", "sub_a", "a" }, changes);
    }

    [Fact]
    public void CancelInactivityAndGoBackAfterSelect()
    {
        int runs = 0;
        var controller = new MenuController(Tree(out MenuNode sub, () => runs++));
        // Without the flag no item is selected yet, and the first NextItem lands on a.
        Assert.Equal(-1, controller.ActualItemIndex);
        controller.OnMenuItemChanged += (s, e) => e.Cancel = e.Next.Text == "b";
        // This step would reach b, which the handler cancels, so the controller stays on a.
        controller.NextItem();
        controller.NextItem();
        Assert.Equal("a", controller.ActualItem.Text);

        var order = new List<string>();
        controller.OnMenuChanged += (s, e) => { order.Add("menu"); e.Cancel = order.Count == 1; };
        controller.OnFirstMenuItemSelected += (s, e) => order.Add("first");
        controller.OnMenuItemChanged += (s, e) => order.Add("item");
        controller.Select();
        Assert.Equal("root", controller.ActualMenu.Name);
        controller.Select();
        // The first menu change is cancelled, so no first-item or item event follows it. The
        // second Select raises all three, menu change first.
        Assert.Equal(new[] { "menu", "menu", "first", "item" }, order);

        controller.Active = false;
        controller.NextItem();
        controller.Select();
        controller.Back();
        // While Active is false, NextItem, Select and Back leave the item on sub_a and run
        // nothing.
        Assert.Equal("sub_a", controller.ActualItem.Text);
        Assert.Equal(0, runs);

        controller.Active = true;
        controller.NextItem();
        controller.Select();
        Assert.Equal(1, runs);
        Assert.Equal("root", controller.ActualMenu.Name);
        controller.Back();
        Assert.Equal("root", controller.ActualMenu.Name);
    }

    [Fact]
    public void NodesCheckTheirItems()
    {
        var node = new MenuNode();
        // A null item is rejected. The audio node also rejects an item made from plain text, but
        // it accepts an AGMenuItem and becomes the Parent of that item's submenu.
        Assert.ThrowsAny<Exception>(() => node.AddItem((IMenuItem)null));
        var audioNode = new AGMenuNode();
        Assert.ThrowsAny<Exception>(() => audioNode.AddItem("plain"));
        audioNode.AddItem(new AGMenuItem { Text = "voiced", SubMenu = node });
        Assert.Same(audioNode, node.Parent);
        Assert.Single(audioNode.Items);
    }

    [Fact]
    public void InputControllersFollowTheKeyReleases()
    {
        int runs = 0;
        var input = new InputHandler();
        var controller = new BaseInputMenuController(input, Tree(out MenuNode sub, () => runs++), true);
        // Right and Down step forward, and Left and Up step back. Interact enters the submenu and
        // Cancel_Menu goes back.
        input.InputExit(InputPhase.Right);
        input.InputExit(InputPhase.Down);
        Assert.Equal("c", controller.ActualItem.Text);
        input.InputExit(InputPhase.Left);
        input.InputExit(InputPhase.Up);
        input.InputExit(InputPhase.TriggerMenu);
        input.InputExit(InputPhase.Interact);
        Assert.Same(sub, controller.ActualMenu);
        input.InputExit(InputPhase.Cancel_Menu);
        Assert.Equal("root", controller.ActualMenu.Name);
        controller.Dispose();
        // A second Dispose does not throw, and after disposal the controller no longer follows the
        // input.
        controller.Dispose();
        input.InputExit(InputPhase.Down);
        Assert.Equal("a", controller.ActualItem.Text);

        // Built without the flag, the battle controller starts on no item. Down selects sub_a and
        // Interact runs its action, the only run in this test.
        var battle = new BattleMenuController(input, sub);
        Assert.Equal(-1, battle.ActualItemIndex);
        input.InputExit(InputPhase.Down);
        input.InputExit(InputPhase.Interact);
        Assert.Equal(1, runs);
    }

    [Fact]
    public void InputHandlerCooldownDropsEnterAndPressedButNotExit()
    {
        // The first Enter is dropped while its Exit still arrives. After the 250 ms sleep Enter
        // passes, but the Pressed right after it is dropped again.
        var input = new InputHandler(200);
        var seen = new List<string>();
        input.OnInputEnter += (s, e) => seen.Add("enter");
        input.OnInputPressed += (s, e) => seen.Add("pressed");
        input.OnInputExit += (s, e) => seen.Add("exit");
        input.InputEnter(InputPhase.Up);
        input.InputExit(InputPhase.Up);
        Thread.Sleep(250);
        input.InputEnter(InputPhase.Up);
        input.InputPressed(InputPhase.Up);
        input.InputExit(InputPhase.Up);
        Assert.Equal(new[] { "exit", "enter", "exit" }, seen);
    }
}
