using Com.Google.Android.Gms.Common.Api;
namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    ///  <para>Base class for an object holding the results of an asynchronous operation. Applications can not implement this interface directly. Instead, they should use Result-derived objects such as Status, or a type of result provided for a particular API. For example: <ul><br>  <li>  <code>Status signOut(GoogleApiClient apiClient)</code>   </li><br>  <li>  <code>PendingResult&lt;People.LoadPeopleResult&gt; load(GoogleApiClient apiClient, Collection&lt;String&gt; peopleIds)</code>   </li><br> </ul> </para>
    /// </summary>
    /// <java-name>
    /// com/google/android/gms/common/api/Result
    /// </java-name>
    public interface Result
    {
        /// <java-name>
        /// getStatus
        /// </java-name>
        Status getStatus();
    }
}
