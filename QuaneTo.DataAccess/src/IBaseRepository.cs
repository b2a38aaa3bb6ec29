namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract shared by the repositories: the selected environment and the stored tokens.
    /// </summary>
    public interface IBaseRepository
    {
        ApiType GetSelectedApi();
        void ChangeApi(ApiType type);
        void SetTokenId(string tokenId);
        string GetTokenId();
        void SetAccessToken(string accessToken);
        string GetAccessToken();
        void SetRefreshToken(string refreshToken);
        string GetRefreshToken();
    }
}
