// Stand-in for the store's in-app billing plugin (the Google Play in-app purchase service). There is
// no store: every purchase is answered as not paid (cancelled). Only a test's own call to
// AnswerNextPurchasePaid makes the next purchase answer paid, with the values the test gives.
using System;
using System.Collections.Generic;

public static class Billing
{
    public class Result
    {
        public bool Paid;
        public string ProductId;
        public string OrderId = string.Empty;
        public string Receipt = string.Empty;
        public string Signature = string.Empty;
    }

    static readonly Queue<Result> sPaidAnswers = new Queue<Result>();

    // Asks the store to buy the product; the store's answer comes back through onResult.
    public static void Purchase(string productId, Action<Result> onResult)
    {
        Result result = sPaidAnswers.Count > 0 ? sPaidAnswers.Dequeue() : new Result();
        result.ProductId = productId;
        onResult(result);
    }

    // For tests only: the next purchase answers paid with these store values.
    public static void AnswerNextPurchasePaid(string orderId, string receipt, string signature)
    {
        sPaidAnswers.Enqueue(new Result { Paid = true, OrderId = orderId, Receipt = receipt, Signature = signature });
    }
}
