/*
 * Calls a REST backend whose base address is Settings.UrlApi and turns each reply into a
 * MessagingHelper result, a plain bool or a collection, instead of throwing. Each method builds
 * its own HttpClient with a 30 second timeout and a 256000-byte response cap, and sends either
 * JSON or form fields. The Login overloads store the token and customer fields in Settings. Calls
 * that send a bearer header read whatever TokenValue a Login last stored, so a Login has to run
 * before them. GetUserPoints caches the balance in Settings with a UTC timestamp and publishes
 * each value it returns as a Prism GetPointsEvent. Every network step sits inside a try, and
 * failures come back through Message, false or an empty collection.
 */
using TelbeLor.DTO;
using TelbeLor.Helpers;
using TelbeLor.Helpers.DTO;
using TelbeLor.Interfaces;
using TelbeLor.Models;
using Newtonsoft.Json;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace TelbeLor.Services
{
    /// <summary>
    /// Keeps no per-request state beyond the injected aggregator. Methods depend on each other only
    /// through the Settings values that the Login overloads and GetUserPoints write.
    /// </summary>
    public class ApiService : IApiService
    {
        /// <summary>
        /// Used as HttpClient.Timeout in every method. A request still running after 30 seconds is
        /// cancelled with an exception, and each method's catch reports that as a failure.
        /// </summary>
        private static readonly int timeoutSeconds = 30;

        /// <summary>
        /// Used only by GetUserPoints, to publish GetPointsEvent with the balance it returns.
        /// </summary>
        IEventAggregator _eventAggregator;

        public ApiService(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }


        /// <summary>
        /// Posts the email and password as JSON to UserApp/token. Success becomes true only on a
        /// 2xx reply whose body parses into a Token_DTO. An empty body gives a null Token_DTO, and
        /// reading its fields throws into the catch. A non-2xx reply keeps Success false and fills
        /// Message from the body.
        /// </summary>
        public async Task<MessagingHelper<Boolean>> Login(String username, String password)
        {
            MessagingHelper<Boolean> msg = new MessagingHelper<Boolean>();
            // Starts false so that every path which does not reach the success assignment reports
            // failure.
            msg.Success = false;
            Token_DTO resultToken = new Token_DTO();
            User_DTO uLogin = new User_DTO()
            {
                Email = username,
                Password = password
            };

            try
            {
                // Each call creates and disposes its own client, so Timeout and the buffer size
                // can be set before its single request.
                using (var client = new HttpClient())
                {
                    // A response body larger than 256000 bytes makes the client throw while
                    // buffering it, so an oversized reply ends in the catch with the exception
                    // text in Message.
                    client.MaxResponseContentBufferSize = 256000;
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    var json = JsonConvert.SerializeObject(uLogin);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");

                    // The path is appended directly, so Settings.UrlApi has to end with a slash
                    // for the request to reach .../UserApp/token.
                    HttpResponseMessage response = await client.PostAsync(Settings.UrlApi + "UserApp/token", content);
                    if (response.IsSuccessStatusCode)
                    {
                        resultToken = JsonConvert.DeserializeObject<Token_DTO>(await response.Content.ReadAsStringAsync());
                        // These Settings writes happen before Success is set. Later calls such as
                        // GetUserProfile depend on TokenValue already being stored here, and
                        // GetUserPoints reads the new customer's points, not the cached ones.
                        Settings.Ccard = resultToken.customercard;
                        Settings.TokenValue = resultToken.token;
                        Settings.CName = resultToken.cname;
                        // DateTime.MinValue puts the elapsed time in GetUserPoints's check at tens
                        // of billions of seconds, far above its 60 second limit.
                        Settings.BalanceUpdatedAt = DateTime.MinValue;
                        msg.Success = true;

                    }
                    else
                    {
                        // The error body is read as a JSON string literal. A body of "\"abc\""
                        // yields abc, and an empty body yields null, which the next line replaces
                        // with the fixed Portuguese text. A body that is not a JSON string, such
                        // as an object or an HTML page, throws here, and the catch puts the
                        // parser's message in Message instead.
                        msg.Message = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                        msg.Message = String.IsNullOrEmpty(msg.Message) ? "Não foi possível estabelecer a ligação ao servidor." : msg.Message;
                    }

                }
            }
            catch (Exception ex)
            {
                msg.Success = false;
                msg.Message = ex.Message;
            }

            return msg;
        }

        /// <summary>
        /// Posts the name, email, phone, password and customer card as JSON to
        /// UserApp/createexistinguser. Only the status code matters: a 2xx sets Success and the
        /// body is never read. A non-2xx reply leaves Message unset, so the caller gets no server
        /// text for that case.
        /// </summary>
        public async Task<MessagingHelper<User_DTO>> CreateExistingUser(String name, String email, String phoneNumber, String password, String customerCard)
        {

            MessagingHelper<User_DTO> msg = new MessagingHelper<User_DTO>();
            msg.Success = false;

            User_DTO userAdd = new User_DTO()
            {
                Name = name,
                Email = email,
                Password = password,
                PhoneNumber = phoneNumber,
                CustomerCard = customerCard
            };

            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    var json = JsonConvert.SerializeObject(userAdd);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");

                    HttpResponseMessage response = await client.PostAsync(Settings.UrlApi + "UserApp/createexistinguser", content);
                    if (response.IsSuccessStatusCode)
                    {
                        msg.Success = true;
                    }
                }
            }
            catch (Exception ex)
            {
                msg.Message = ex.Message;
                msg.Success = false;
            }
            return msg;
        }

        /// <summary>
        /// Sends a Register_DTO that nests the user fields under User and carries TokenGuid and
        /// Code beside them as Guid and Code. Errors are handled as in the email Login: the body is
        /// read as a JSON string, and the fixed text is used when it is empty.
        /// </summary>
        public async Task<MessagingHelper<String>> CreateUser(String name, String email, String phonenumber, String password,String gender, String TokenGuid, String Code)
        {
            MessagingHelper<String> msg = new MessagingHelper<string>();
            msg.Success = false;

            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    Register_DTO Registar = new Register_DTO
                    {
                        User = new User_DTO
                        {
                            Name = name,
                            Email = email,
                            Password = password,
                            PhoneNumber = phonenumber,
                            Gender = gender
                        },
                        Guid = TokenGuid,
                        Code = Code
                    };
                    var json = JsonConvert.SerializeObject(Registar);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await client.PostAsync(Settings.UrlApi + "UserApp/createuser", content);
                    if (response.IsSuccessStatusCode)
                    {
                        msg.Success = true;

                    }
                    else
                    {
                        msg.Message = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                        msg.Message = String.IsNullOrEmpty(msg.Message) ? "Não foi possível estabelecer a ligação ao servidor." : msg.Message;
                    }
                }
            }
            catch (Exception ex)
            {
                msg.Message = ex.Message;
                msg.Success = false;
            }

            return msg;
        }

        /// <summary>
        /// Social sign-in. The socialLoginType value picks the endpoint (Facebook, Google or Apple).
        /// On success it stores the same three Settings values as the email login.
        /// </summary>
        public async Task<MessagingHelper<Boolean>> Login(string accesstoken, SocialLoginType socialLoginType = SocialLoginType.NONE, String email = "")
        {
            MessagingHelper<Boolean> msg = new MessagingHelper<Boolean>();
            msg.Success = false;
            Token_DTO resultToken = new Token_DTO();
            // Email travels with the provider's access token; when the caller leaves the default,
            // it is sent as an empty string.
            UserSocial_DTO userSocial_Dto = new UserSocial_DTO()
            {
                AccessToken = accesstoken,
                Email = email
            };

            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    string apiToken = Settings.UrlApi + "UserApp/";
                    // Each provider appends its own endpoint name to the shared prefix. For
                    // example, GOOGLE gives Settings.UrlApi + "UserApp/googlelogin".
                    switch (socialLoginType)
                    {
                        case SocialLoginType.FACEBOOK:
                            apiToken += "facebooklogin";
                            break;

                        case SocialLoginType.GOOGLE:
                            apiToken += "googlelogin";
                            break;
                        case SocialLoginType.APPLE:
                            apiToken += "applelogin";
                            break;

                        default:
                            break;
                    }
                    var json = JsonConvert.SerializeObject(userSocial_Dto);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");

                    HttpResponseMessage response = await client.PostAsync(apiToken, content);
                    if (response.IsSuccessStatusCode)
                    {
                        // Performs the same Settings writes in the same order as the email Login,
                        // including the BalanceUpdatedAt reset that forces the next points read to
                        // the server.
                        resultToken = JsonConvert.DeserializeObject<Token_DTO>(await response.Content.ReadAsStringAsync());
                        Settings.Ccard = resultToken.customercard;
                        Settings.TokenValue = resultToken.token;
                        Settings.CName = resultToken.cname;
                        Settings.BalanceUpdatedAt = DateTime.MinValue;
                        msg.Success = true;

                    }
                    else
                    {
                        msg.Success = false;
                        // Unlike the email Login, this branch has no fallback text, so an empty
                        // error body leaves Message null.
                        msg.Message = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                    }

                }
            }
            catch (Exception ex)
            {
                msg.Success = false;
                msg.Message = ex.Message;
            }

            return msg;
        }

        /// <summary>
        /// Asks the server whether an account exists for the email. Success only says that a 2xx
        /// reply with a readable boolean arrived; the answer itself is in Obj. So Success true with
        /// Obj false means the server reported no registration for that email.
        /// </summary>
        public async Task<MessagingHelper<Boolean>> IsUserRegistered(String email)
        {
            MessagingHelper<Boolean> result = new MessagingHelper<Boolean>();
            result.Success = false;

            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    Dictionary<string, string> registerData = new Dictionary<string, string>
                    {
                        {"email", email }                        
                    };

                    // Sent as form fields (application/x-www-form-urlencoded) rather than JSON, so
                    // the key "email" has to match the server's form field name.
                    HttpContent content = new FormUrlEncodedContent(registerData);

                    HttpResponseMessage response = await client.PostAsync(Settings.UrlApi + "UserApp/userregistered", content);

                    if (response.IsSuccessStatusCode)
                    {
                        // The body has to be a bare JSON boolean such as true or false. Anything
                        // else throws, and the catch sets Obj to false along with the exception
                        // text.
                        Boolean isRegistered = JsonConvert.DeserializeObject<Boolean>(await response.Content.ReadAsStringAsync());
                        result.Obj = isRegistered;
                        result.Success = true;
                    }
                    else
                    {
                        result.Success = false;                        
                    }
                }
            }
            catch (Exception ex)
            {
                result.Message = ex.Message;
                result.Success = false;
                result.Obj = false;
            }

            return result;
        }

        /// <summary>
        /// Registers an account from a Facebook sign-in. RegisterSocial_DTO carries smsguid and
        /// code at the top level, and the profile, access token and FacebookId under User.
        /// CreateUserGoogle and CreateUserApple follow the same steps and differ only in the id
        /// field they fill and the register endpoint they call.
        /// </summary>
        public async Task<MessagingHelper<String>> CreateUserFacebook(String name, String email, String phonenumber, String accesstoken, string facebookid, String gender, string smsguid, String code)
        {
            MessagingHelper<String> msg = new MessagingHelper<string>();
            msg.Success = false;
            var registerSocial_DTO = new RegisterSocial_DTO()
            {
                Guid = smsguid,
                Code = code,
                User = new UserSocial_DTO()
                {
                    Name = name,
                    Email = email,
                    AccessToken = accesstoken,
                    PhoneNumber = phonenumber,
                    FacebookId = facebookid,
                    Gender = gender
                }
            };

            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    var json = JsonConvert.SerializeObject(registerSocial_DTO);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await client.PostAsync(Settings.UrlApi + "UserApp/facebookregister", content);
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadAsStringAsync();
                        msg.Success = true;

                    }
                    else
                    {
                        msg.Success = false;
                        // As in the social Login, an error body is read as a JSON string with no
                        // fallback text. A non-string body throws into the catch.
                        msg.Message = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                    }

                }
            }
            catch (Exception ex)
            {
                msg.Success = false;
                msg.Message = ex.Message;
            }

            return msg;
        }

        /// <summary>
        /// Same flow as CreateUserFacebook, with the id placed in GoogleId and the request sent to
        /// UserApp/googleregister. Only the status code decides Success.
        /// </summary>
        public async Task<MessagingHelper<String>> CreateUserGoogle(String name, String email, String phonenumber, String accesstoken, string googleid, String gender, string smsguid, String code)
        {
            MessagingHelper<String> msg = new MessagingHelper<string>();
            msg.Success = false;
            var registerSocial_DTO = new RegisterSocial_DTO()
            {
                Guid = smsguid,
                Code = code,
                User = new UserSocial_DTO()
                {
                    Name = name,
                    Email = email,
                    AccessToken = accesstoken,
                    PhoneNumber = phonenumber,
                    GoogleId = googleid,
                    Gender = gender
                }
            };

            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    var json = JsonConvert.SerializeObject(registerSocial_DTO);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await client.PostAsync(Settings.UrlApi + "UserApp/googleregister", content);
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadAsStringAsync();
                        msg.Success = true;

                    }
                    else
                    {
                        msg.Success = false;
                        msg.Message = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                    }


                }
            }
            catch (Exception ex)
            {
                msg.Success = false;
                msg.Message = ex.Message;
            }

            return msg;
        }


        /// <summary>
        /// Same flow as CreateUserFacebook, with the id placed in AppleId and the request sent to
        /// UserApp/appleregister.
        /// </summary>
        public async Task<MessagingHelper<String>> CreateUserApple(String name, String email, String phonenumber, String accesstoken, string appleid, String gender, string smsguid, String code)
        {
            MessagingHelper<String> msg = new MessagingHelper<string>();
            msg.Success = false;
            var registerSocial_DTO = new RegisterSocial_DTO()
            {
                Guid = smsguid,
                Code = code,
                User = new UserSocial_DTO()
                {
                    Name = name,
                    Email = email,
                    AccessToken = accesstoken,
                    PhoneNumber = phonenumber,
                    AppleId = appleid,
                    Gender = gender
                }
            };

            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    var json = JsonConvert.SerializeObject(registerSocial_DTO);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await client.PostAsync(Settings.UrlApi + "UserApp/appleregister", content);
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadAsStringAsync();
                        msg.Success = true;

                    }
                    else
                    {
                        msg.Success = false;
                        msg.Message = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                    }


                }
            }
            catch (Exception ex)
            {
                msg.Success = false;
                msg.Message = ex.Message;
            }

            return msg;
        }

        /// <summary>
        /// Fetches the profile for whatever token Settings.TokenValue holds when the call starts.
        /// On a non-2xx reply, Message holds the status enum name; for example, a 401 gives
        /// "Unauthorized".
        /// </summary>
        public async Task<MessagingHelper<MobileUser_DTO>> GetUserProfile()
        {
            var minhasInfo = new MessagingHelper<MobileUser_DTO>();
            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    // The header is set per call because each method builds a fresh HttpClient; no
                    // default headers carry over between requests.
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.TokenValue);
                    HttpResponseMessage response = await client.GetAsync(Settings.UrlApi + "UserApp/UserProfile");

                    if (response.IsSuccessStatusCode)
                    {
                        // Success is set before parsing; if the parse throws, the catch resets it
                        // to false.
                        minhasInfo.Success = true; minhasInfo.Obj = JsonConvert.DeserializeObject<MobileUser_DTO>(await response.Content.ReadAsStringAsync());
                    }
                    else
                    {
                        minhasInfo.Success = false;
                        minhasInfo.Message = response.StatusCode.ToString();
                    }



                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message ?? "");
                minhasInfo.Success = false;
                minhasInfo.Message = ex.Message;
            }
            return minhasInfo;
        }

        /// <summary>
        /// Posts the whole MobileUser_DTO as JSON to UserApp/UpdateUserProfile with the bearer
        /// token. Obj is never filled, so the caller's own object remains its copy of the saved
        /// profile.
        /// </summary>
        public async Task<MessagingHelper<MobileUser_DTO>> SaveUserProfile(MobileUser_DTO mobileUser_DTO)
        {
            MessagingHelper<MobileUser_DTO> result = new MessagingHelper<MobileUser_DTO>();
            result.Success = false;

            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.TokenValue);
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);



                    var json = JsonConvert.SerializeObject(mobileUser_DTO);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await client.PostAsync(Settings.UrlApi + "UserApp/UpdateUserProfile", content);

                    if (response.IsSuccessStatusCode)
                    {
                        result.Success = true;
                    }
                    else
                    {
                        // The error body is expected to be a serialized MessagingHelper, and only
                        // its Message is kept. An empty body makes menssagem null, so the next
                        // line throws. The catch then replaces Message with its fixed text, as it
                        // does for any body that fails to parse.
                        MessagingHelper<Int32> menssagem = JsonConvert.DeserializeObject<MessagingHelper<Int32>>(await response.Content.ReadAsStringAsync());
                        result.Message = menssagem.Message;
                    }

                }
            }
            catch (Exception)
            {
                // Every exception, including timeouts and the parse failures above, reports this
                // one fixed text instead of ex.Message.
                result.Message = "Não foi possível conectar a API";
                result.Success = false;
            }

            return result;
        }

        /// <summary>
        /// Starts a password reset for the email, sent as a form field. On a 2xx reply the local
        /// result is dropped and the server's deserialized MessagingHelper&lt;Boolean&gt; is
        /// returned, so Success and Message come from the body. The local false and fixed text
        /// apply only to non-2xx replies and exceptions.
        /// </summary>
        public async Task<MessagingHelper<Boolean>> GenerateResetPasswordToken(String email)
        {
            MessagingHelper<Boolean> resultOfGenerateToken = new MessagingHelper<Boolean>();
            resultOfGenerateToken.Success = false;

            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;

                    Dictionary<String, String> resetPasswordData = new Dictionary<String, String>
                    {
                        {"email", email }
                    };

                    HttpContent content = new FormUrlEncodedContent(resetPasswordData);
                    // HttpClient accepts Timeout changes only until its first request is sent, so
                    // setting it after building the content but before PostAsync is enough.
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    HttpResponseMessage response = await client.PostAsync(Settings.UrlApi + "UserApp/resetpassword", content);

                    if (response.IsSuccessStatusCode)
                    {
                        resultOfGenerateToken = JsonConvert.DeserializeObject<MessagingHelper<Boolean>>(await response.Content.ReadAsStringAsync());
                    }
                    else
                    {
                        resultOfGenerateToken.Message = "De momento não foi possível conectar ao servidor";
                    }
                }
            }
            catch (Exception)
            {
                resultOfGenerateToken.Message = "De momento não foi possível conectar ao servidor";
                resultOfGenerateToken.Success = false;
            }

            return resultOfGenerateToken;
        }

        /// <summary>
        /// Posts the caller's ResetPassword_DTO as JSON to UserApp/resetpasswordcode. Result
        /// handling matches GenerateResetPasswordToken: on a 2xx reply, the outcome is decided by
        /// the Success flag inside the server's body.
        /// </summary>
        public async Task<MessagingHelper<Boolean>> ResetPasswordVerifyCode(ResetPassword_DTO resetPassword_DTO)
        {
            MessagingHelper<Boolean> resultOfVerifyCode = new MessagingHelper<Boolean>();
            resultOfVerifyCode.Success = false;

            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    var json = JsonConvert.SerializeObject(resetPassword_DTO);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await client.PostAsync(Settings.UrlApi + "UserApp/resetpasswordcode", content);

                    if (response.IsSuccessStatusCode)
                    {
                        resultOfVerifyCode = JsonConvert.DeserializeObject<MessagingHelper<Boolean>>(await response.Content.ReadAsStringAsync());
                    }
                    else
                    {
                        resultOfVerifyCode.Message = "Não foi possível conectar ao servidor";
                    }
                }
            }
            catch (Exception)
            {
                resultOfVerifyCode.Message = "De momento não foi possível conectar ao servidor";
                resultOfVerifyCode.Success = false;
            }

            return resultOfVerifyCode;
        }

        /// <summary>
        /// Posts the same DTO type to UserApp/resetpasswordchangepassword, with the same handling.
        /// The three reset methods share no state in this class; any link between the steps is
        /// whatever the caller puts in the DTO.
        /// </summary>
        public async Task<MessagingHelper<Boolean>> ResetPasswordChangePassword(ResetPassword_DTO resetPassword_DTO)
        {
            MessagingHelper<Boolean> resultOfChangePassword = new MessagingHelper<Boolean>();
            resultOfChangePassword.Success = false;

            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    var json = JsonConvert.SerializeObject(resetPassword_DTO);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await client.PostAsync(Settings.UrlApi + "UserApp/resetpasswordchangepassword", content);

                    if (response.IsSuccessStatusCode)
                    {
                        resultOfChangePassword = JsonConvert.DeserializeObject<MessagingHelper<Boolean>>(await response.Content.ReadAsStringAsync());
                    }
                    else
                    {
                        resultOfChangePassword.Message = "Não foi possível conectar ao servidor";
                    }
                }
            }
            catch (Exception)
            {
                resultOfChangePassword.Message = "De momento não foi possível conectar ao servidor";
                resultOfChangePassword.Success = false;
            }

            return resultOfChangePassword;
        }

        /// <summary>
        /// Sends the bearer token with the request, unlike the reset methods. As in those methods,
        /// a 2xx reply returns the server's own MessagingHelper, so a 2xx can still carry Success
        /// false.
        /// </summary>
        public async Task<MessagingHelper<Boolean>> ChangePassword(ChangePassword_DTO changePassword_DTO)
        {
            MessagingHelper<Boolean> resultOfChangePassword = new MessagingHelper<Boolean>();
            resultOfChangePassword.Success = false;

            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.TokenValue);
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    var json = JsonConvert.SerializeObject(changePassword_DTO);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await client.PostAsync(Settings.UrlApi + "UserApp/changepassword", content);

                    if (response.IsSuccessStatusCode)
                    {
                        resultOfChangePassword = JsonConvert.DeserializeObject<MessagingHelper<Boolean>>(await response.Content.ReadAsStringAsync());
                    }
                    else
                    {
                        resultOfChangePassword.Message = "Não foi possível conectar ao servidor para alterar a palavra-passe";
                    }
                }
            }
            catch(Exception)
            {
                resultOfChangePassword.Message = "Não foi possível conectar ao servidor para alterar a palavra-passe.";
                resultOfChangePassword.Success = false;
            }

            return resultOfChangePassword;
        }

        /// <summary>
        /// Checks the stored token and returns a plain bool. A 2xx reply with a body refreshes
        /// Ccard and CName and returns true. A 204 reply returns true and leaves Settings as they
        /// are. Every other status and every exception return false. TokenValue itself is never
        /// rewritten here.
        /// </summary>
        public async Task<Boolean> ValidateToken()
        {
            Boolean retval = false;

            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.TokenValue);
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    HttpResponseMessage response = await client.GetAsync(Settings.UrlApi + "UserApp/validatetoken");
                    // 204 is excluded here because its empty body would deserialize to null, and
                    // reading customercard from null would throw and make the method return false.
                    // The separate check below returns true for 204 without reading a body.
                    if (response.IsSuccessStatusCode && response.StatusCode != System.Net.HttpStatusCode.NoContent)
                    {
                        Token_DTO resultToken = JsonConvert.DeserializeObject<Token_DTO>(await response.Content.ReadAsStringAsync());
                        Settings.Ccard = resultToken.customercard;
                        Settings.CName = resultToken.cname;

                        retval = true;
                    }

                    if(response.StatusCode == System.Net.HttpStatusCode.NoContent)
                    {
                        retval = true;
                    }


                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged and retval stays false, so a network failure looks
                // the same to the caller as a rejected token.
                Console.WriteLine(ex.Message ?? "");
            }

            return retval;
        }

        /// <summary>
        /// Loads the store list with the bearer token. On a non-2xx reply, Success stays false and
        /// neither Message nor Obj is set, so callers have to check Success before using Obj.
        /// </summary>
        public async Task<MessagingHelper<ObservableCollection<MobileStore_DTO>>> GetStores()
        {
            var retval = new MessagingHelper<ObservableCollection<MobileStore_DTO>>();
            retval.Success = false;
            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.TokenValue);
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    HttpResponseMessage response = await client.GetAsync(Settings.UrlApi + "StoreApi/Stores");

                    if (response.IsSuccessStatusCode)
                    {
                        retval.Success = true;
                        // If the body is JSON null, the ObservableCollection constructor receives
                        // null and throws. The catch then resets the Success set on the line above
                        // back to false.
                        retval.Obj = new ObservableCollection<MobileStore_DTO>(JsonConvert.DeserializeObject<List<MobileStore_DTO>>(await response.Content.ReadAsStringAsync()));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message ?? "");
                retval.Success = false;
                retval.Message = ex.Message;
            }

            return retval;
        }

        /// <summary>
        /// Sends no Authorization header, so this call does not depend on a stored token. On a
        /// non-2xx reply, Message holds the status enum name.
        /// </summary>
        public async Task<MessagingHelper<MobileTerm_DTO>> GetApplicationTerms()
        {
            MessagingHelper<MobileTerm_DTO> applicationTerms = new MessagingHelper<MobileTerm_DTO>();
            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    HttpResponseMessage response = await client.GetAsync(Settings.UrlApi + "ApplicationsTermApi/ApplicationTerms");

                    if (response.IsSuccessStatusCode)
                    {
                        applicationTerms.Success = true;
                        string terms = await response.Content.ReadAsStringAsync();
                        applicationTerms.Obj = JsonConvert.DeserializeObject<MobileTerm_DTO>(terms);
                    }
                    else
                    {
                        applicationTerms.Success = false;
                        applicationTerms.Message = response.StatusCode.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message ?? "");
                applicationTerms.Success = false;
                applicationTerms.Message = ex.Message;
            }

            return applicationTerms;
        }

        /// <summary>
        /// Returns the DayProductApi/DayProduct items in a collection that is never null. A non-2xx
        /// reply, an exception or a null list all end in an empty collection, so callers cannot
        /// tell a failure from an empty list.
        /// </summary>
        public async Task<ObservableCollection<ItemListHelper>> GetDayProducts()
        {
            ObservableCollection<ItemListHelper> retval = null;

            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.TokenValue);
                    HttpResponseMessage response = await client.GetAsync(Settings.UrlApi + "DayProductApi/DayProduct");

                    if (response.IsSuccessStatusCode)
                    {
                        var obj = await response.Content.ReadAsStringAsync();
                        retval = new ObservableCollection<ItemListHelper>(JsonConvert.DeserializeObject<List<ItemListHelper>>(obj));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message ?? "");
            }

            // retval is assigned only after a successful parse, so this ?? produces the empty
            // collection on every failure path.
            return retval ?? new ObservableCollection<ItemListHelper>();
        }

        /// <summary>
        /// Same pattern as GetDayProducts against NewsApi/news, with the same ItemListHelper
        /// element type and the same empty collection on failure.
        /// </summary>
        public async Task<ObservableCollection<ItemListHelper>> GetNews()
        {
            ObservableCollection<ItemListHelper> retval = null;

            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.TokenValue);
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    HttpResponseMessage response = await client.GetAsync(Settings.UrlApi + "NewsApi/news");

                    if (response.IsSuccessStatusCode)
                    {
                        var obj = await response.Content.ReadAsStringAsync();
                        retval = new ObservableCollection<ItemListHelper>(JsonConvert.DeserializeObject<List<ItemListHelper>>(obj));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message ?? "");
            }

            return retval ?? new ObservableCollection<ItemListHelper>();
        }


        /// <summary>
        /// Same never-null pattern for PromotionApi/promotions, deserialized as MobilePromotion_DTO
        /// items.
        /// </summary>
        public async Task<ObservableCollection<MobilePromotion_DTO>> GetPromotions()
        {
            ObservableCollection<MobilePromotion_DTO> retval = null;
            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.TokenValue);
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    HttpResponseMessage response = await client.GetAsync(Settings.UrlApi + "PromotionApi/promotions");

                    if (response.IsSuccessStatusCode)
                    {
                        var obj = await response.Content.ReadAsStringAsync();
                        retval = new ObservableCollection<MobilePromotion_DTO>(JsonConvert.DeserializeObject<List<MobilePromotion_DTO>>(obj));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message ?? "");
            }

            return retval ?? new ObservableCollection<MobilePromotion_DTO>();
        }

        /// <summary>
        /// Returns the points balance. It is served from Settings.Balance when the last fetch was
        /// less than 60 seconds ago, and otherwise fetched from UserApp/Points. Both paths publish
        /// GetPointsEvent, so subscribers update whether or not the server was called. A failed
        /// fetch publishes nothing.
        /// </summary>
        public async Task<MessagingHelper<double>> GetUserPoints()
        {
            var retval = new MessagingHelper<double>();
            // caso tenha sido atualizado há menos de 60 segundos, não chama o servidor
            if ((DateTime.UtcNow - Settings.BalanceUpdatedAt).TotalSeconds < 60){
                retval.Obj = Settings.Balance;
                retval.Success = true;
                _eventAggregator.GetEvent<GetPointsEvent>().Publish(retval.Obj);
                return retval;
            }


            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.TokenValue);
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    HttpResponseMessage response = await client.GetAsync(Settings.UrlApi + "UserApp/Points");

                    if (response.IsSuccessStatusCode)
                    {
                        retval.Obj = JsonConvert.DeserializeObject<Double>(await response.Content.ReadAsStringAsync());
                        retval.Success = true;
                        // Balance and timestamp are written only after a successful parse. A
                        // failed call keeps the older pair, and since that timestamp is already
                        // past 60 seconds, the next call tries the server again.
                        Settings.Balance = retval.Obj;
                        Settings.BalanceUpdatedAt = DateTime.UtcNow;
                        _eventAggregator.GetEvent<GetPointsEvent>().Publish(retval.Obj);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message ?? "");
                retval.Success = false;
                retval.Message = ex.Message;
            }

            return retval;
        }

        /// <summary>
        /// Same never-null collection pattern for UserApp/PointsRange with the bearer token; every
        /// failure gives an empty collection.
        /// </summary>
        public async Task<ObservableCollection<PointRanksHelper_DTO>> GetPointsRankRanges()
        {
            ObservableCollection<PointRanksHelper_DTO> retval = null;

            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.TokenValue);
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    HttpResponseMessage response = await client.GetAsync(Settings.UrlApi + "UserApp/PointsRange");

                    if (response.IsSuccessStatusCode)
                    {
                        var obj = await response.Content.ReadAsStringAsync();
                        retval = new ObservableCollection<PointRanksHelper_DTO>(JsonConvert.DeserializeObject<List<PointRanksHelper_DTO>>(obj));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message ?? "");
            }

            return retval ?? new ObservableCollection<PointRanksHelper_DTO>();
        }

        /// <summary>
        /// Posts to UserApp/ForgetUser, and the bearer token is the only identifying data sent.
        /// Success and Obj are set true only on a 2xx reply; other statuses set no Message.
        /// Settings, including TokenValue, are not cleared here.
        /// </summary>
        public async Task<MessagingHelper<Boolean>> ForgetUser()
        {
            var retval = new MessagingHelper<Boolean>();

            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.TokenValue);

                    // Passing null as the content sends the POST with no body.
                    HttpResponseMessage response = await client.PostAsync(Settings.UrlApi + "UserApp/ForgetUser", null);
                    if (response.IsSuccessStatusCode)
                    {
                        retval.Obj = true;
                        retval.Success = true;
                    }


                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message ?? "");
                retval.Success = false;
                retval.Message = ex.Message;
            }

            return retval;
        }


        /// <summary>
        /// Posts the phone number as the form field PhoneNumber to UserApp/RequestPhoneToken, with
        /// no bearer header. The reply is read into Obj as a JSON string on every status, so a
        /// failure reply can still leave text in Obj.
        /// </summary>
        public async Task<MessagingHelper<String>> RequestPhoneNumberValidation(String PhoneNumber)
        {
            MessagingHelper<String> retval = new MessagingHelper<String>();

            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    Dictionary<string, string> phonenumberForToken = new Dictionary<string, string>
                    {
                        {"PhoneNumber", PhoneNumber }
                    };

                    HttpContent content = new FormUrlEncodedContent(phonenumberForToken);

                    HttpResponseMessage response = await client.PostAsync(Settings.UrlApi + "UserApp/RequestPhoneToken", content);

                    if (response.IsSuccessStatusCode)
                    {
                        retval.Success = true;
                    }

                    // A body that is not a JSON string throws here, possibly after Success was
                    // already set true. The bare catch then sets Success to false and uses the
                    // fixed message.
                    retval.Obj = JsonConvert.DeserializeObject<String>(await response.Content.ReadAsStringAsync());
                }
            }
            catch
            {
                retval.Success = false;
                retval.Message = "Ocorreu um erro ao validar o número de telemóvel";
            }

            return retval;
        }

        /// <summary>
        /// Posts the Guid, the Code and the new number as form fields with the bearer token. Unlike
        /// RequestPhoneNumberValidation, the server's JSON string goes into Message, not Obj, on
        /// both success and failure.
        /// </summary>
        public async Task<MessagingHelper<String>> UpdateMobileNum(String Guid, String Code, String newMobileNum)
        {
            MessagingHelper<String> retval = new MessagingHelper<String>();

            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.TokenValue);
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    // Form keys are sent exactly as written, including the upper-case GUID, so
                    // they have to match the server's field names.
                    Dictionary<string, string> updateNewMobileNum = new Dictionary<string, string>
                    {
                        {"GUID", Guid },
                        {"Code", Code },
                        {"newMobileNum", newMobileNum }
                    };

                    HttpContent content = new FormUrlEncodedContent(updateNewMobileNum);

                    HttpResponseMessage response = await client.PostAsync(Settings.UrlApi + "UserApp/UpdateMobileNum", content);

                    if (response.IsSuccessStatusCode)
                    {
                        retval.Success = true;
                    }

                    // A body that does not parse as a JSON string throws, and the catch then
                    // overrides both Success and Message with its fixed failure text.
                    retval.Message = JsonConvert.DeserializeObject<String>(await response.Content.ReadAsStringAsync());

                }
            }
            catch
            {
                retval.Success = false;
                retval.Message = "Não foi possível validar o código, por favor tente mais tarde.";
            }

            return retval;
        }

        /// <summary>
        /// Requests settings by name and group as form fields, with no bearer header. On a 2xx
        /// reply the server's MessagingHelper&lt;String[]&gt; replaces the local result, so Obj is
        /// the array the server sent and Success is the server's flag.
        /// </summary>
        public async Task<MessagingHelper<string[]>> GetSettings(String settingsName, string settingsGroup)
        {
            MessagingHelper<string[]> resultOfOperation = new MessagingHelper<string[]>();
            resultOfOperation.Success = false;

            try
            {
                using (var client = new HttpClient())
                {
                    client.MaxResponseContentBufferSize = 256000;
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);

                    Dictionary<String, String> ApplicationSettingsRequested = new Dictionary<String, String>
                    {
                        {"settingsRequested", settingsName },
                        {"settingsGroup", settingsGroup }
                    };

                    HttpContent content = new FormUrlEncodedContent(ApplicationSettingsRequested);

                    HttpResponseMessage response = await client.PostAsync(Settings.UrlApi + "UserApp/GetSettings", content);

                    if (response.IsSuccessStatusCode)
                    {
                        resultOfOperation = JsonConvert.DeserializeObject<MessagingHelper<String[]>>(await response.Content.ReadAsStringAsync());
                    }
                    else
                    {
                        resultOfOperation.Message = "Não foi possível conectar ao servidor";
                    }
                }
            }
            catch (Exception ex)
            {

                resultOfOperation.Message = ex.Message;
                resultOfOperation.Success = false;
                // Obj is cleared here so that a caller reading it after an exception finds null
                // rather than a partial array.
                resultOfOperation.Obj = null;

            }

            return resultOfOperation;
        }
    }
}
