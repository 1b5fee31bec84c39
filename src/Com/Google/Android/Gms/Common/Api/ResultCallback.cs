using Com.Google.Android.Gms.Common.Api;
namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    ///  <para>A callback that is invoked when the Result is supplied.</para><para><para> <ul><br>  <li>  PendingResult#setResultCallback(ResultCallback)   </li><br> </ul> </para></para>
    /// </summary>
    /// <java-name>
    /// com/google/android/gms/common/api/ResultCallback
    /// </java-name>
    public interface ResultCallback<R> where R : Result
    {
        void onResult(R arg_Result_1);
    }
}
