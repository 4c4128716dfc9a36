/*
 * Declares the calls the app makes to its backend: sign-in and account creation, the profile,
 * password reset and change, stores, terms, news, day products, promotions, points, account
 * removal, phone validation and settings. Most calls return a MessagingHelper, from which callers
 * read Success, Message and the result in Obj. A few return a bare collection or a bool instead.
 * The reset is a sequence: GenerateResetPasswordToken, then ResetPasswordVerifyCode, then
 * ResetPasswordChangePassword, each carrying the same e-mail, as the forgot-password view models
 * call them.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using TelbeLor.DTO;
using TelbeLor.Helpers;
using TelbeLor.Helpers.DTO;
using TelbeLor.Models;

namespace TelbeLor.Interfaces
{
    /// <summary>
    /// The TelbeVia API as the app calls it.
    /// </summary>
    public interface IApiService
    {
        Task<MessagingHelper<Boolean>> Login(String username, String password);

        Task<MessagingHelper<User_DTO>> CreateExistingUser(String name, String email, String phoneNumber, String password, String customerCard);

        Task<MessagingHelper<String>> CreateUser(String name, String email, String phonenumber, String password,String gender, String TokenGuid, String Code);

        /// <summary>
        /// Overload for a social sign-in: an access token with its provider, where the provider
        /// defaults to NONE and the e-mail to an empty string.
        /// </summary>
        Task<MessagingHelper<Boolean>> Login(string accesstoken, SocialLoginType socialLoginType = SocialLoginType.NONE, String email = "");

        Task<MessagingHelper<Boolean>> IsUserRegistered(String email);

        Task<MessagingHelper<String>> CreateUserFacebook(String name, String email, String phonenumber, String accesstoken, string facebookid, String gender, string smsguid, String code);

        Task<MessagingHelper<String>> CreateUserGoogle(String name, String email, String phonenumber, String accesstoken, string googleid, String gender, string smsguid, String code);

        Task<MessagingHelper<String>> CreateUserApple(String name, String email, String phonenumber, String accesstoken, string appleid, String gender, string smsguid, String code);

        Task<MessagingHelper<MobileUser_DTO>> GetUserProfile();

        Task<MessagingHelper<MobileUser_DTO>> SaveUserProfile(MobileUser_DTO mobileUser_DTO);

        Task<MessagingHelper<Boolean>> GenerateResetPasswordToken(String email);

        /// <summary>
        /// Second reset step: it is sent the e-mail and the code. On success the next page calls
        /// ResetPasswordChangePassword with those same two values plus the new password.
        /// </summary>
        Task<MessagingHelper<Boolean>> ResetPasswordVerifyCode(ResetPassword_DTO resetPassword_DTO);

        Task<MessagingHelper<Boolean>> ResetPasswordChangePassword(ResetPassword_DTO resetPassword_DTO);

        Task<MessagingHelper<Boolean>> ChangePassword(ChangePassword_DTO changePassword_DTO);

        Task<Boolean> ValidateToken();

        Task<MessagingHelper<ObservableCollection<MobileStore_DTO>>> GetStores();

        Task<MessagingHelper<MobileTerm_DTO>> GetApplicationTerms();

        Task<ObservableCollection<ItemListHelper>> GetDayProducts();

        Task<ObservableCollection<ItemListHelper>> GetNews();

        Task<ObservableCollection<MobilePromotion_DTO>> GetPromotions();

        Task<MessagingHelper<double>> GetUserPoints();

        Task<ObservableCollection<PointRanksHelper_DTO>> GetPointsRankRanges();

        Task<MessagingHelper<Boolean>> ForgetUser();

        Task<MessagingHelper<String>> RequestPhoneNumberValidation(String PhoneNumber);

        Task<MessagingHelper<String>> UpdateMobileNum(String Guid, String Code, String newMobileNum);

        /// <summary>
        /// CustomerCardPageViewModel asks for "comprasurl" in group "WEBSITELINK" and uses only the
        /// first value of the array.
        /// </summary>
        Task<MessagingHelper<string[]>> GetSettings(String settingsName, string settingsGroup);
    }
}
