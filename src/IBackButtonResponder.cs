using UnityEngine;

// Something the back button can close; the responder with the greatest depth answers.
public interface IBackButtonResponder {
	GameObject responderObject { get; }
	int depth { get; set; }
	void RespondToBackButton();
}
