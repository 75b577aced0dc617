// Stand-in for the 2D Toolkit sprite plug-in, which can't be had here: nothing is drawn, each
// component keeps what it would show (sprite name, committed text, whether it plays).
using UnityEngine;

public class tk2dSprite : MonoBehaviour {
	public string spriteName;
	public void SetSprite(string name){ spriteName = name; }
}

public class tk2dTextMesh : MonoBehaviour {
	public string text, committedText;
	public void Commit(){ committedText = text; }
}

public class tk2dAnimatedSprite : MonoBehaviour {
	public bool isPlaying = true;
	public void Play(){ isPlaying = true; }
	public void Stop(){ isPlaying = false; }
}
