using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests : Play
{
    [Fact]
    public void TitleShowsPressSpaceAfterASecondAndSpaceOpensTheMenu()
    {
        Assert.Null(Object.FindObjectsOfType<TMP_Text>().FirstOrDefault());
        Frames(62);
        Assert.Equal("PressSpace", Object.FindObjectsOfType<TMP_Text>().Single().name);
        Hold(KeyCode.Space, 1);
        Assert.Equal("Menu", Scene);
    }
}
