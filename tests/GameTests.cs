using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : Play {
	[Fact]
	public void ViewSwitchFlipsTheCameraAndKeepsTheChoice() {
		Game();
		Run("wait 0.1");
		Assert.True(Camera.main.orthographic);
		Run("down 12 19.3", "up");
		Assert.False(Camera.main.orthographic);
		Assert.Equal(0, PlayerPrefs.GetInt("orthographic"));
		Assert.Equal(Color.green, Find("3D").renderer.material.GetColor("_RimColor"));
		Assert.Equal(Color.black, Find("2D").renderer.material.GetColor("_RimColor"));
		Assert.Equal(18.74071f, Find("3dSwitcher").transform.position.y, 4);
		Assert.Equal(19.59913f, Find("ScoreKeeper").transform.position.y, 4);
		Game();
		Run("wait 0.1", "down 12 18.74", "up");
		Assert.True(Camera.main.orthographic);
		Assert.Equal(20.69549f, Find("ScoreKeeper").transform.position.y, 4);
	}
}
