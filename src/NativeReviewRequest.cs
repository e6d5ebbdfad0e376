/*
 * Calling RequestReview has no effect, because its body is empty.
 */
using UnityEngine;

public class NativeReviewRequest
{
	public static void RequestReview()
	{
	}
}
