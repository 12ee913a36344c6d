using System.Collections.Generic;
using VelteNix.Menu.Controller;
using VelteNix.Menu.Model;
using Xunit;

public class MenuControllerTests
{
    [Fact]
    public void WalksTheTreeWrapsEntersAndGoesBack()
    {
        int runs = 0;
        var root = new MenuNode { Name = "root" };
        var sub = new MenuNode { Name = "sub" };
        sub.AddItem("sub_a", null, () => runs++);
        sub.AddItem("sub_b");
        root.AddItem("a", sub);
        root.AddItem("b");
        root.AddItem("c");
        var controller = new MenuController(root, true);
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
        Assert.Same(root, controller.ActualMenu);
        Assert.Equal(new[] { "c", "a", "sub_a", "a" }, changes);
    }
}
