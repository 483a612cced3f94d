// Stand-in for DOTween: the game only imports the namespace (WaitOtherTutorial.cs), so it holds no tweens (see README.md).
namespace DG.Tweening {
	public static class DOTween { }
}
